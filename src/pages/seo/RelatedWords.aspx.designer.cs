namespace nest.admin.pages.seo
{
    public partial class RelatedWords
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl word1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText rword1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText rword2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl word2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText rword3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText rword4;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl word3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText rword5;
        protected global::System.Web.UI.HtmlControls.HtmlInputText rword6;
        protected global::System.Web.UI.HtmlControls.HtmlInputText zword1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText zword2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText zword3;
    }
}
