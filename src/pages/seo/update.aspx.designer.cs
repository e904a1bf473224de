namespace nest.admin.pages.seo
{
    public partial class update
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlImage curimg;
        protected global::System.Web.UI.WebControls.DropDownList DDLTemplate;
    }
}
