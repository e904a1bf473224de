namespace nest.admin.pages.ZH400 {
    
    
    public partial class UserDetailInfo {
        
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
