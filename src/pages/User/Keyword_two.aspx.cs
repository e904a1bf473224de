/*
 * Redirects to an external keyword page, passing the newest Company row's CID and XuLeiHao as the
 * cid and xlh query values.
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
    public class Keyword_two : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Columns are read by position below, so CID must stay first and XuLeiHao second in
            // needitem.
            string sql = "<Company pagesize=\"1\" needitem=\"CID,XuLeiHao\" orderby=\"ID desc\" />";
            using (DataSet ds = (DataSet)BusinessRules.CFactory.CGetData(sql))
            {
                string url = "http://203.0.113.20:8002/Keyword.aspx?cid=" + ds.Tables[0].Rows[0][0].ToString() + "&xlh=" + ds.Tables[0].Rows[0][1].ToString();
                Response.Redirect(url);
            }
        }
    }
}
