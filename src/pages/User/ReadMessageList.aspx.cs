/*
 * Redirects to an external message list, passing the newest Company row's CID and Xuleihao plus
 * cmstype=1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace nest.admin.pages.User
{
    public class ReadMessageList : System.Web.UI.Page
    {
        public string mobile = string.Empty;
        private string cid = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            string sql_user = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao,CompanyName\" orderby=\"ID desc\" />";
            DataSet ds_user = (DataSet)(BusinessRules.CFactory.CGetData(sql_user));
            // Columns are read by name here, so their order in needitem does not matter.
            string cid = ds_user.Tables[0].Rows[0]["CID"].ToString();
            string xuleihao = ds_user.Tables[0].Rows[0]["Xuleihao"].ToString();
            // Redirect ends the response, so nothing of this page is rendered.
            Response.Redirect("http://report.vendor-service.example/Cube_message/MessageList.aspx?cid=" + cid + "&xlh=" + xuleihao + "&cmstype=1");
        }

    }
}
