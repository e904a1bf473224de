namespace nest.admin {
    
    
    public partial class WebForm1 {
        
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        protected global::System.Web.UI.WebControls.Button btnTest;
        
        protected global::System.Web.UI.WebControls.Button Button1;
        
        protected global::System.Web.UI.HtmlControls.HtmlInputText txt1;
        
        protected global::System.Web.UI.HtmlControls.HtmlInputText txt2;
        
        protected global::System.Web.UI.WebControls.Button btn2;
        
        protected global::System.Web.UI.WebControls.Button btn1;
        
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl iframe1;
    }
}
