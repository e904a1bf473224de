namespace nest.admin.Comm
{
    public partial class NestUp
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.FileUpload FileUpload1;

        protected global::System.Web.UI.WebControls.Button btnUpload;
    }
}
