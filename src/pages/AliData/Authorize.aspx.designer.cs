namespace nest.admin.pages.AliData
{
    public partial class Authorize
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
