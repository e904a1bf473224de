namespace nest.admin.pages.company
{
    public partial class CompanyMapInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
