namespace nest.admin.pages.company
{
    public partial class pic_upload_list
    {
        protected global::System.Web.UI.WebControls.GridView GridView;
        protected global::WebControl.UI.myNavigater Navigater;
    }
}
