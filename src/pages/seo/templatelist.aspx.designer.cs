namespace nest.admin.pages.seo
{
    public partial class templatelist
    {
        protected global::System.Web.UI.WebControls.GridView GridView;
    }
}
