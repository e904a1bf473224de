/*
 * Edits the company address. Without an id the page redirects to itself with the newest Company
 * ID. SaveAddress and GetAddress are exposed to client script through AjaxPro. Both take the CID
 * of the newest Company row and reach table Company_other through the Service1 web service.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nest.admin.WebReference;
using Zucao.PurchaseData.Tools;

namespace nest.admin.pages.company
{
    public partial class Link_We : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The redirect happens only when a Company row exists. Otherwise the page renders
            // without an id.
            if (Request["id"] == "" || Request["id"] == null)
            {
                //判断该客户在公司基础表中是否存在
                string cs = "<Company pagesize=\"1\" needitem=\"ID\" orderby=\"ID desc\" />";
                DataSet da = (DataSet)BusinessRules.CFactory.CGetData(cs);
                if (da.Tables[0].Rows.Count > 0)
                    Response.Redirect("Link_We.aspx?id=" + da.Tables[0].Rows[0]["ID"].ToString());
            }
            // Emits the AjaxPro client proxy for this class, so script can call the two methods
            // below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Link_We), this);
        }

        /// <summary>
        /// Sends one SQL batch that updates the Company_other row for this cid if one exists and
        /// inserts it otherwise, so repeated saves reuse one row.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public void SaveAddress(string province, string city)
        {
            string cs = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao\" orderby=\"ID desc\" />";
            DataSet yxqdataset = (DataSet)BusinessRules.CFactory.CGetData(cs);
            string cid = yxqdataset.Tables[0].Rows[0]["CID"].ToString();
            // Doubling single quotes keeps each value inside its literal, so O'Hare becomes
            // O''Hare. A null value stays null and concatenates as empty.
            string safeProvince = SqlText(province);
            string safeCity = SqlText(city);
            nest.admin.WebReference.Service1 service = new nest.admin.WebReference.Service1();
            System.Text.StringBuilder stb = new System.Text.StringBuilder();
            stb.AppendLine("if EXISTS (select 1 from Company_other where cid='" + cid + "')");
            stb.AppendLine("update Company_other set province='" + safeProvince + "',city='" + safeCity + "' where cid='" + cid + "'");
            stb.AppendLine("else");
            stb.AppendLine("insert into Company_other(cid,province,city) values('" + cid + "','" + safeProvince + "','" + safeCity + "')");
            service.QueryCs_sql(stb.ToString(), "SERVICE_PASSWORD_PLACEHOLDER");
        }

        [AjaxPro.AjaxMethod]
        public string GetAddress() {

            string xlh = string.Empty;
            string cs = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao\" orderby=\"ID desc\" />";
            DataSet yxqdataset = (DataSet)BusinessRules.CFactory.CGetData(cs);
            string cid = yxqdataset.Tables[0].Rows[0]["CID"].ToString();
            nest.admin.WebReference.Service1 service = new nest.admin.WebReference.Service1();
            string sql = "select province,city from Company_other where where cid='" + cid + "'";
            // Requests page 1 with size 1 of province and city for the cid, ordered by province.
            // It returns that row as JSON via JsonHelper, or an empty string when none exists.
            DataTable Tb = service.AllSeach_Data("Company_other", "province,city", 1, 1, "where cid='" + cid + "'", "province", "0", "SERVICE_PASSWORD_PLACEHOLDER").Tables[0];
            if (Tb.Rows.Count > 0) {
                return JsonHelper.DateTableToJson(Tb);
            }

            return "";           
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
