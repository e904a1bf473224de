/*
 * Returns an HTML table of a company's certificate pictures, fetched from the picture service
 * configured under PicApi. It reads the CID of the Company row with the highest ID and posts it,
 * with the posted type and ischeck filters, to GetSiteCertiData.ashx. JsonToDataTable turns the
 * reply into a DataTable, and GetHtml renders it. An empty reply or a reply without rows writes
 * nothing, while a reply containing Err writes False.
 */
using System;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Net;
using System.Text;
using BusinessRules;

namespace nest.admin.pages.ashx
{
    public class GetCompanyPic : IHttpHandler
    {
        /// <summary>
        /// Set in ProcessRequest; since IsReusable is false, no instance serves two requests.
        /// </summary>
        private string CID = string.Empty;

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // Asks CFactory.CGetData for one Company row ordered by ID descending. If no rows come
            // back, the Rows[0] lookup throws.
            string sql = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao\" orderby=\"ID desc\" />";
            DataSet ds = (DataSet)CFactory.CGetData(sql);
            CID = ds.Tables[0].Rows[0]["CID"].ToString();
            // Missing form fields become empty strings, so every parameter is always posted. Type
            // and ischeck are URL-encoded; CID is sent as read.
            string Type = context.Request.Form["type"] == null ? "" : context.Request.Form["type"];
            string Ischeck = context.Request.Form["ischeck"] == null ? "" : context.Request.Form["ischeck"];
            string pars = "cid=" + CID + "&ischeck=" + HttpUtility.UrlEncode(Ischeck) + "&method=getlist&type=" + HttpUtility.UrlEncode(Type);
            string url = ConfigurationManager.AppSettings["PicApi"] + "/ashx/GetSiteCertiData.ashx";
            string returnValue = postMethod(url, pars);
            // A reply counts as an error whenever it contains Err anywhere, even inside data.
            if (!returnValue.Contains("Err") && returnValue != "")
            {
                DataTable returnTable = JsonToDataTable(returnValue);
                // JsonToDataTable returns null when the reply has no rows, so nothing is written
                // in that case.
                if (returnTable != null && returnTable.Rows.Count > 0)
                {
                    context.Response.Write(GetHtml(returnTable));
                }
            }
            else if (returnValue == "")
            {
                context.Response.Write("");
            }
            else
            {
                context.Response.Write("False");
            }
        }

        /// <summary>
        /// 组合Html字符串
        /// </summary>
        private string GetHtml(DataTable dt)
        {
            StringBuilder sbHtml = new StringBuilder();
            sbHtml.AppendLine("<table border='1px' style=\"width: 100%; border-collapse: collapse;\" cellspacing=\"0\">");
            sbHtml.AppendLine("<tr height=\"30px\"><td bgcolor=\"#E8E8E8\" style=\"width:100px;font-weight:bold;font-size:12px\" align=\"center\">图片类型</td>" +
                "<td bgcolor=\"#E8E8E8\" style=\"width:160px;font-weight:bold;font-size:12px\" align=\"center\">图片标题</td>" +
                "<td bgcolor=\"#E8E8E8\" style=\"width:200px;font-weight:bold;font-size:12px\" align=\"center\">图片</td>" +
                "<td bgcolor=\"#E8E8E8\" style=\"width:80px;font-weight:bold;font-size:12px\" align=\"center\">审核状态</td>" +
                "<td bgcolor=\"#E8E8E8\" style=\"width:160px;font-weight:bold;font-size:12px\" align=\"center\">审核人</td>" +
                "<td bgcolor=\"#E8E8E8\" style=\"width:160px;font-weight:bold;font-size:12px\" align=\"center\">审核时间</td></tr>");
            // CheckText carries over between rows. An IsCheck value other than 0, 1 or 2 therefore
            // shows the previous row's status, or nothing on the first row.
            string CheckText = string.Empty;
            int rowsnum = 0;
            string Temp = string.Empty;

            foreach (DataRow dr in dt.Rows)
            {
                // Row n gets id n and its status cell gets id checkn, so client script can find a
                // row's status cell by index.
                Temp = "check" + rowsnum;
                // Joins the PicUrl setting and the stored path, then HTML-encodes the result
                // because it goes into both the link and the image attributes.
                string imgsrc = HttpUtility.HtmlEncode(ConfigurationManager.AppSettings["PicUrl"] + "/" + dr["PicPath"].ToString());
                string filePath = dr["PicPath"].ToString().Replace("\\", "@");
                string strIscheck = dr["IsCheck"].ToString().Trim();
                switch (strIscheck)
                {
                    case "0":
                        CheckText = "未审核";
                        break;
                    case "1":
                        CheckText = "已审核";
                        break;
                    case "2":
                        CheckText = "已作废";
                        break;

                }
                sbHtml.AppendLine("<tr id=\"" + rowsnum + "\"><td align=\"center\" style=\"font-size:12px\">" + HttpUtility.HtmlEncode(dr["CertifiTypeName"].ToString()) + "</td>" +
                    "<td style=\"font-size:12px\" align=\"center\">" + HttpUtility.HtmlEncode(dr["PicTitle"].ToString()) + "</td>" +
                    "<td style=\"font-size:12px\" align=\"center\"><a href='" + imgsrc + "' target=\"_blank\"><img src=\"" + imgsrc + "\" alt=\"点击图片查看原图\" width=\"100\" height=\"60\"/></a></td>" +
                    "<td style=\"font-size:12px\" id=\"" + Temp + "\" align=\"center\">" + CheckText + "</td>" +
                    "<td style=\"font-size:12px\" align=\"center\">" + HttpUtility.HtmlEncode(dr["Checker"].ToString()) + "</td>" +
                    "<td style=\"font-size:12px\" align=\"center\">" + HttpUtility.HtmlEncode(dr["CheckDate"].ToString()) + "</td></tr>");
                rowsnum++;
            }

            sbHtml.AppendLine("</table>");
            return sbHtml.ToString();
        }


        /// <summary>
        /// Json转化成Datatable
        /// </summary>
        private DataTable JsonToDataTable(string strJson)
        {
            // The table name is the text between the first { and the following :[. For
            // {rows:[{a:1,b:x}]} it is rows.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("(?<={)[^:]+(?=:\\[)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            string tableName = regex.Match(strJson).Value;//获取第一个table名字

            DataTable dt = null;
            // Keeps only the text between the first [ and the next ], so only the first array is
            // read. A reply without ] makes Substring throw.
            strJson = strJson.Substring(strJson.IndexOf("[") + 1);
            strJson = strJson.Substring(0, strJson.IndexOf("]"));
            // Each {...} inside the array is one row; in the example the single match is a:1,b:x.
            regex = new System.Text.RegularExpressions.Regex("(?<={)[^}]+(?=})");
            System.Text.RegularExpressions.MatchCollection mc = regex.Matches(strJson);

            // With no matches the loop never runs and dt stays null.
            for (int i = 0; i < mc.Count; i++)
            {
                string strRow = mc[i].Value;
                // Fields are split on ASCII commas, and each field on ASCII colons, so a value
                // containing either character breaks the row apart.
                string[] strRows = strRow.Split(',');

                //创建表
                if (dt == null)
                {
                    dt = new DataTable();
                    dt.TableName = tableName;

                    // Column names are the first row's keys as written. Later rows are filled by
                    // position, so a row with more fields than the first throws.
                    foreach (string str in strRows)
                    {
                        DataColumn dc = new DataColumn();
                        string[] strCell = str.Split(':');
                        dc.ColumnName = strCell[0].ToString();
                        dt.Columns.Add(dc);
                    }
                    dt.AcceptChanges();
                }

                //增加内容  
                DataRow dr = dt.NewRow();
                for (int r = 0; r < strRows.Length; r++)
                {
                    // Keeps the text between the first and second colon and trims it. Full-width
                    // commas and colons become ASCII only after splitting, and double quotes are
                    // stripped, so a:1 gives 1 and b:x gives x.
                    dr[r] = strRows[r].Split(':')[1].Trim().Replace("，", ",").Replace("：", ":").Replace("\"", ""); ;
                }
                dt.Rows.Add(dr);
                dt.AcceptChanges();
            }

            return dt;
        }

        /// <summary>
        /// post方式提交
        /// </summary>
        private string postMethod(string postUrl, string pars)
        {
            // Sends pars as a UTF-8 form-encoded POST body with its exact length and reads the
            // whole reply as UTF-8. Network errors and HTTP error statuses make GetResponse throw,
            // and ProcessRequest does not catch this.
            byte[] postData = Encoding.UTF8.GetBytes(pars);
            WebRequest WebReq = WebRequest.Create(postUrl);
            HttpWebRequest httpReq = (HttpWebRequest)WebReq;
            httpReq.ContentType = "application/x-www-form-urlencoded";
            httpReq.Method = "post";
            httpReq.ContentLength = postData.Length;
            Stream myInStream = WebReq.GetRequestStream();
            myInStream.Write(postData, 0, postData.Length);
            myInStream.Close();

            HttpWebResponse WebRes = (HttpWebResponse)httpReq.GetResponse();
            StreamReader myOutStream = new StreamReader(WebRes.GetResponseStream(), Encoding.UTF8);
            string strWebStream = myOutStream.ReadToEnd();
            myOutStream.Close();
            WebRes.Close();
            return strWebStream;
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
