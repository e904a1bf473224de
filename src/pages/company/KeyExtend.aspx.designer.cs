namespace nest.admin.pages.company
{
    public partial class KeyExtend
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText front1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText front2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText front3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText front4;
        protected global::System.Web.UI.HtmlControls.HtmlInputText front5;
        protected global::System.Web.UI.HtmlControls.HtmlInputText behind1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText behind2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText behind3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText behind4;
        protected global::System.Web.UI.HtmlControls.HtmlInputText behind5;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea extrakey;
    }
}
