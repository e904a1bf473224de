/*
 * Shows the company's messages: the newest Company row gives the CID, then the web service's
 * AllSeach_Data fills the grid from v_messageleft for that company and reads the first mobile from
 * v_messagesend into mobile. RowDataBound adds hover and stripe colours to each data row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Net.Mail;

using BusinessRules;
using CommonLibrary;
using nest.admin.Class;

namespace nest.admin.pages.User
{
    public class Messagelist : BasePage
    {
        protected GridView GridView;

        public string mobile = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the newest Company row is used, ordered by ID descending.
            string sql_user = "<Company pagesize=\"1\" needitem=\"CID\" orderby=\"ID desc\" />";

            using (DataSet ds_user = (DataSet)(CFactory.CGetData(sql_user)))
            {
                string cid = ds_user.Tables[0].Rows[0][0].ToString();
                WebReference.Service1 se = new WebReference.Service1();
                // The CID is concatenated straight into the where-clause text handed to the
                // service.
                using (DataSet ds = (DataSet)se.AllSeach_Data("v_messageleft", "*", 15, 1, "where CompanyID=" + cid, "createtime", "1", "<service-key>"))
                {
                    GridView.DataSource = ds.Tables[0];
                    GridView.DataBind();
                }
                //加入查询手机号记录
                using (DataSet ds_message = (DataSet)se.AllSeach_Data("v_messagesend", "mobile,cid", 1, 1, "where cid=" + cid, "cid", "0", "<service-key>"))
                {
                    // mobile keeps its empty value when the service returns nothing or no row.
                    if (ds_message != null && ds_message.Tables.Count > 0 && ds_message.Tables[0].Rows.Count > 0)
                    {
                        mobile = ds_message.Tables[0].Rows[0][0].ToString();
                    }
                }
            }
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#e6f1f7';this.style.color='buttontext';this.style.cursor='default';");

                // Even-indexed rows go back to grey #F4F4F4 on mouse-out and odd rows to no
                // colour, so hovering does not lose the alternating shading.
                if (e.Row.DataItemIndex % 2 == 0)
                {
                    e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='#F4F4F4';this.style.color='';");
                }
                else
                {
                    e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='';this.style.color='';");
                }
                e.Row.Attributes["style"] = "cursor:hand";
            }
        }
    }
}
