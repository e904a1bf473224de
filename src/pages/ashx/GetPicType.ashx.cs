/*
 * Returns an HTML option list of picture types from the picture service configured under PicApi.
 * It posts method=getpictype to GetPicType.ashx, parses the reply with JsonToDataTable and writes
 * one option per row after a placeholder option. An empty reply, or one containing Err, writes
 * False.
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

namespace nest.admin.pages.ashx
{
    public class GetPicType : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string pars = "method=getpictype";
            string url = ConfigurationManager.AppSettings["PicApi"] + "/ashx/GetPicType.ashx";
            string returnValue = postMethod(url, pars);
            // Any reply containing Err anywhere is treated as a failure.
            if (!returnValue.Contains("Err") && returnValue != "")
            {
                DataTable returnTable = JsonToDataTable(returnValue);
                context.Response.Write(GetHtml(returnTable));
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
            // The placeholder always comes first, with value -1.
            sbHtml.AppendLine("<option value=\"-1\">--请选择--</option>");
            foreach (DataRow dr in dt.Rows)
            {
                // Requires pictypeid and pictypename columns in the reply; their values go into
                // the markup as read.
                sbHtml.AppendLine("<option value=\"" + dr["pictypeid"].ToString() + "\">" + dr["pictypename"].ToString() + "</option>");
            }
            return sbHtml.ToString();
        }


        /// <summary>
        /// Json转化成Datatable
        /// </summary>
        private DataTable JsonToDataTable(string strJson)
        {
            // The table name is the key between the first { and :[, so {types:[...]} gives types.
            // It is only stored on the DataTable.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("(?<={)[^:]+(?=:\\[)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            string tableName = regex.Match(strJson).Value;//获取第一个table名字

            DataTable dt = null;
            // Only the first [...] array is kept; if ] is missing, Substring throws.
            strJson = strJson.Substring(strJson.IndexOf("[") + 1);
            strJson = strJson.Substring(0, strJson.IndexOf("]"));
            regex = new System.Text.RegularExpressions.Regex("(?<={)[^}]+(?=})");
            // Each {...} match becomes one row; with no matches dt is returned as null.
            System.Text.RegularExpressions.MatchCollection mc = regex.Matches(strJson);

            for (int i = 0; i < mc.Count; i++)
            {
                string strRow = mc[i].Value;
                string[] strRows = strRow.Split(',');

                //创建表
                if (dt == null)
                {
                    dt = new DataTable();
                    dt.TableName = tableName;

                    // The first row's keys name the columns, and later rows are filled by
                    // position.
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
                    // Keeps the text after the first colon, up to any second colon, and trims it.
                    // Full-width commas and colons become ASCII and double quotes are removed, so
                    // pictypeid:3 gives 3.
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
            // Sends a UTF-8 form POST with an explicit length and reads the whole reply as UTF-8.
            // Network and HTTP errors propagate to ProcessRequest.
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
