namespace nest.admin.pages.ZH400 {
    
    
    public partial class SelectNum {
        
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
