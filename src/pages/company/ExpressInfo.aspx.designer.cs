namespace nest.admin.pages.company
{
    public partial class ExpressInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtkuaidi;
    }
}
