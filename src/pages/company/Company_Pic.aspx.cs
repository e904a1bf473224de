/*
 * Shows the company's site pictures, fetched from a remote picture API, in a Repeater. BindData
 * takes the CID from the newest Company row and builds a form body from the type and state
 * filters. It posts that body through postMethod, turns the JSON reply into a DataTable, and
 * rewrites paths and check codes for display. It runs on first load and when the filter button
 * fires. Both paths re-register GetTypeList() for the client.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using BusinessRules;
using System.IO;
using System.Net;
using System.Text;
using Zucao.PurchaseData.Tools;

namespace nest.admin.pages.company
{
    public partial class Company_Pic : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindData();
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "typelist", "GetTypeList();", true);
            }
        }
        /// <summary>
        /// 数据绑定
        /// </summary>
        protected void BindData()
        {
            string strSql = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao\" orderby=\"ID desc\" />";
            DataSet ds = (DataSet)CFactory.CGetData(strSql);
            // Requires at least one Company row. Otherwise Rows[0] throws before any request is
            // made.
            string cid = ds.Tables[0].Rows[0]["CID"].ToString();
            // An empty filter or "-1" means no filter and is sent as an empty value. The type is
            // read from the posted form by control name, while the state comes from pstate.Value.
            string type = string.IsNullOrEmpty(Request.Form[ptype.Name]) || Request.Form[ptype.Name] == "-1"? "" : Request.Form[ptype.Name];
            string state = string.IsNullOrEmpty(pstate.Value) || pstate.Value == "-1" ? "" : pstate.Value;
            // For example, cid 12, state "1" and no type give
            // "cid=12&ischeck=1&method=getlist&type=". The values are not URL-encoded.
            string param = "cid=" + cid + "&ischeck=" + state + "&method=getlist&type=" + type;
            string sitepicapi = System.Configuration.ConfigurationManager.AppSettings["PicApi"] + "/ashx/GetSiteCertiData.ashx";
            string result = postMethod(sitepicapi, param);
            DataTable dt = new DataTable();
            // A reply that is empty or contains "Err" anywhere leaves dt as an empty table, so the
            // repeater binds no rows.
            if (!result.Contains("Err") && result != "")
            {
                dt = Zucao.PurchaseData.Tools.JsonHelper.JsonToDataTable(result);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Prefixes the stored relative path with the PicUrl setting and a slash.
                        dr["PicPath"] = System.Configuration.ConfigurationManager.AppSettings["PicUrl"] + "/" + dr["PicPath"].ToString();
                        // Codes 0, 1 and 2 become the labels unreviewed, reviewed and voided. Any
                        // other value is left as it is.
                        switch (dr["IsCheck"].ToString().Trim())
                        {
                            case "0":
                                dr["IsCheck"] = "未审核";
                                break;
                            case "1":
                                dr["IsCheck"] = "已审核";
                                break;
                            case "2":
                                dr["IsCheck"] = "已作废";
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            rptList.DataSource = dt;
            rptList.DataBind();
        }

        /// <summary>
        /// Sends pars as a UTF-8 form body, with ContentLength set before the stream is written,
        /// and returns the whole response body decoded as UTF-8. A non-success HTTP status makes
        /// GetResponse throw WebException, which propagates to the caller.
        /// </summary>
        private string postMethod(string postUrl, string pars)
        {
            byte[] postData;
            postData = System.Text.Encoding.UTF8.GetBytes(pars);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(postUrl);
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "post";
            request.ContentLength = postData.Length;

            Stream postDataStream = request.GetRequestStream();
            postDataStream.Write(postData, 0, postData.Length);
            postDataStream.Close();

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            string retString = sr.ReadToEnd();
            sr.Close();

            response.Close();

            return retString;
        }

        /// <summary>
        /// Page_Load skips binding on postback, so this handler is what refreshes the list with the
        /// current filters.
        /// </summary>
        protected void Button_DataBindClick(object sender, EventArgs e)
        {
            BindData();
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "typelist", "GetTypeList();", true);
        }
    }
}
