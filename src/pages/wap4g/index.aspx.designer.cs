namespace nest.admin.pages.wap4g {
    
    
    public partial class index {
        
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
