namespace nest.admin.pages.seo
{
    public partial class TitleRule
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainword1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainword2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl mainword3;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RelationWord1_1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RelationWord2_1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RelationWord3_1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RelationWord1_2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RelationWord2_2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl RelationWord3_2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText index;
        protected global::System.Web.UI.HtmlControls.HtmlInputText supply;
        protected global::System.Web.UI.HtmlControls.HtmlInputText news;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Cityword1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Cityword2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Cityword3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText cityindex;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Text1;
    }
}
