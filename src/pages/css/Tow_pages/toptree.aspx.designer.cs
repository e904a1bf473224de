namespace nest.admin.pages.css.Tow_pages
{
    public partial class toptree
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
