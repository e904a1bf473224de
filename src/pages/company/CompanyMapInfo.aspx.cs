/*
 * Builds the HTML block for the company map. It reads a comma-separated coordinate pair from
 * CompanyMap.txt and builds a description from the address, phone and qqid of the first
 * CDataCache.Company row. The output is an empty div followed by a script that calls addAddress
 * with the two coordinates and the description. The labels in the description are Chinese or
 * English, depending on the sitetype setting. If any step throws, the whole output is replaced by
 * a fixed message saying the location is not set.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Text;
using System.Configuration;

namespace nest.admin.pages.company
{
    public partial class CompanyMapInfo : System.Web.UI.Page
    {
        /// <summary>
        /// Resolves to 0 when the sitetype app setting is missing or exactly "0", and to 1 for any
        /// other value, including non-numeric text. A value of 0 selects the Chinese labels below.
        /// </summary>
        private int sitetype = Convert.ToInt32(ConfigurationManager.AppSettings["sitetype"] == null || ConfigurationManager.AppSettings["sitetype"] == "0" ? "0" : "1");
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        public string GetMapHtml()
        {
            StringBuilder sbHtml = new StringBuilder();
            try
            {
                string str = File.ReadAllText(Server.MapPath("/pages/company/CompanyMap.txt"), Encoding.Default);
                if (str != string.Empty)
                {
                    // A file without a comma gives a single element, so zuobiao[1] throws and the
                    // catch takes over. Anything after a second comma is ignored. For example,
                    // "116.4, 39.9" yields x "116.4" and y "39.9" after trimming.
                    string[] zuobiao = str.Split(',');
                    string x = HttpUtility.HtmlEncode(zuobiao[0].Trim());
                    string y = HttpUtility.HtmlEncode(zuobiao[1].Trim());
                    // Every company field comes from row 0 of the cached table. With no rows, this
                    // line throws and the catch message is returned.
                    string CompanyName = CDataCache.Company.Rows[0]["CompanyName"].ToString();
                    string Address = CDataCache.Company.Rows[0]["Address"] == null ? "" : CDataCache.Company.Rows[0]["Address"].ToString();
                    string Phone = CDataCache.Company.Rows[0]["Phone"] == null ? "" : CDataCache.Company.Rows[0]["Phone"].ToString();
                    string qqid = CDataCache.Company.Rows[0]["qqid"] == null ? "" : CDataCache.Company.Rows[0]["qqid"].ToString();
                    string desc = string.Empty;
                    if (sitetype == 0)
                    {
                        // The description keeps raw break tags and non-breaking spaces. It is
                        // JavaScript-encoded below but not HTML-encoded, so the markup reaches
                        // addAddress as written.
                        desc = "地址：" + Address + "</br>电话：" + Phone + "</br>&nbsp&nbspQQ：" + qqid;
                    }
                    else
                    {
                        desc = "Address：" + Address + "</br>Phone：" + Phone + "</br>&nbsp&nbspQQ：" + qqid;
                    }
                    sbHtml.AppendLine("<div id=\"dituContent\" style=\"width: 800px; height: 600px;border: 1px solid gray;\">");
                    sbHtml.AppendLine("</div>");
                    sbHtml.AppendLine("<script type=\"text/javascript\">");
                    string jsscript = "addAddress('" + HttpUtility.JavaScriptStringEncode(x) + "','" + HttpUtility.JavaScriptStringEncode(y) + "','" + HttpUtility.JavaScriptStringEncode(desc) + "');";
                    sbHtml.AppendLine(jsscript);
                    sbHtml.AppendLine("</script>");
                }
            }
            catch
            {
                // Clears any HTML already appended before the failure, so the message is the only
                // output.
                sbHtml.Remove(0, sbHtml.Length);
                sbHtml.AppendLine("企业地理位置未设置！");
            }
            // An empty file skips the block entirely and returns an empty string.
            return sbHtml.ToString();
        }
    }
}
