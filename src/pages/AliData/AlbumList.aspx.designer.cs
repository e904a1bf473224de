namespace nest.admin.pages.AliData
{
    public partial class AlbumList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button btGetAlbumList;

        protected global::System.Web.UI.WebControls.FileUpload FileUpload1;

        protected global::System.Web.UI.WebControls.Button btUploadImage;

        protected global::System.Web.UI.WebControls.Button btReturn;

        protected global::System.Web.UI.WebControls.GridView GridView4;

        protected global::System.Web.UI.WebControls.Image Image1;
    }
}
