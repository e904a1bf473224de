namespace nest.admin.Comm
{
    public partial class UploadPic
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdCid;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdProID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdPicName;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdPicNum;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdPicUrl;

        protected global::System.Web.UI.WebControls.Button btnDel;
    }
}
