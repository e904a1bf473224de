namespace nest.admin.pages.company
{
    public partial class Company_Info
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCompanyName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtUrl;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtKeyName1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtKeyName2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtKeyName3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTitle;
        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtInfo;
        protected global::System.Web.UI.HtmlControls.HtmlSelect txthangye;
    }
}
