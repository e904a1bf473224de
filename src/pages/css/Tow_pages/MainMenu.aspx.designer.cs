namespace nest.admin.pages.css.Tow_pages
{
    public partial class MainMenu
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdb;
    }
}
