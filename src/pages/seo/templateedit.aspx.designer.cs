namespace nest.admin.pages.seo
{
    public partial class templateedit
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden txtfile;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtRemark1;
    }
}
