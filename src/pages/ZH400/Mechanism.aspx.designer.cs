namespace nest.admin.pages.ZH400 {
    
    
    public partial class Mechanism {
        
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
