namespace nest.admin.pages.css.Tow_pages
{
    public partial class indexforrecommend
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
