namespace nest.admin.pages.wap4g {
    
    
    public partial class uploadfile {
        
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        protected global::System.Web.UI.WebControls.FileUpload FileUpload1;
        
        protected global::System.Web.UI.WebControls.Button Button2;
        
        protected global::System.Web.UI.WebControls.Repeater repapp;
    }
}
