namespace nest.admin.pages.company
{
    public partial class Company_Pic
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlSelect ptype;
        protected global::System.Web.UI.HtmlControls.HtmlSelect pstate;
        protected global::System.Web.UI.WebControls.Button ButtonDataBind;
        protected global::System.Web.UI.WebControls.Repeater rptList;
    }
}
