namespace nest.admin.pages.seo
{
    public partial class WapSkin
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
