namespace nest.admin.pages.css.Tow_pages
{
    public partial class LoginfrmCube
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
