namespace nest.admin.Comm
{
    public partial class UploadFile
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputFile File1;

        protected global::System.Web.UI.WebControls.Button inputSubmit;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFile;

        protected global::System.Web.UI.WebControls.Label lbltxt;

        protected global::System.Web.UI.WebControls.HyperLink hladdr;

        protected global::System.Web.UI.WebControls.Button btnFileDelete;

        protected global::System.Web.UI.WebControls.HiddenField hidFileName;

        protected global::System.Web.UI.WebControls.HiddenField fileID;
    }
}
