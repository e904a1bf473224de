/*
 * When the request has no id or an empty one, fetches the newest Info row by descending ID through
 * CFactory and redirects back to this page with that ID. When an id is present, or the table has
 * no rows, the page renders as requested.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BusinessRules;
using System.Data;

namespace nest.admin.pages
{
    public partial class Info : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request["id"] == "" || Request["id"] == null)
            {
                string strSql = "<Info pagesize=\"1\" needitem=\"ID\" orderby=\"ID desc\" />";
                DataSet ds = (DataSet)CFactory.CGetData(strSql);
                if (ds.Tables[0].Rows.Count > 0)
                    Response.Redirect("Info.aspx?id=" + ds.Tables[0].Rows[0]["ID"].ToString());
            }

        }
    }
}
