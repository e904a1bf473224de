/*
 * Redirects to an external check page with the newest Company row's CID and the current server
 * time.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using BusinessRules;
namespace nest.admin.pages.User
{
    public class check : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string sql_Company = "<Company pagesize=\"1\" needitem=\"CID\" orderby=\"ID desc\" />";
            using (DataSet ds_Company = (DataSet)CFactory.CGetData(sql_Company))
            {
                string cid = ds_Company.Tables[0].Rows[0][0].ToString();
                // date carries DateTime.Now in the server culture's default format, inserted
                // without URL encoding.
                Response.Redirect("http://203.0.113.10/Cube_service/check.aspx?cid="+cid+"&date="+DateTime.Now.ToString());
            }
        
        }
    }
}
