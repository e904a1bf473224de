namespace nest.admin.pages.SEO_Mobile
{
    public partial class Upload_VerifyFile_Sougou
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile File1;
        protected global::System.Web.UI.WebControls.Button inputSubmit;
    }
}
