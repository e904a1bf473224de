/*
 * Sends every request on to an external admin page; username() reads the "username" column of the
 * session's UserData row.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using nest.admin.pages.wap4g.Class;


namespace nest.admin.pages.wap4g
{
    public partial class index : System.Web.UI.Page
    {
        public static DataTable dt = new DataTable();
        public static Object obj = new Object();
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Redirect("http://demo.cms.example/4g/admin/index.aspx");
        }

        public string  username()
        {
            // Without UserData in the session dr is null and reading the column throws.
            DataRow dr = (DataRow)Session["UserData"];
            return dr["username"].ToString();
        }


    }
}
