/*
 * Redirects every request to an external upload page, so the upload controls and dt get no
 * server-side handling here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using nest.admin.pages.wap4g.Class;
using System.Data;

namespace nest.admin.pages.wap4g
{
    public partial class uploadfile : System.Web.UI.Page
    {
        public DataTable dt = new DataTable();

        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Redirect("http://demo.cms.example/4g/admin/uploadfile.aspx");
        }

    }
}
