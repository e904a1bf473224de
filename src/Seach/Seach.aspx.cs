/*
 * A search page that forwards the request to /seach/doSearch.aspx with Server.Execute and writes
 * that page's captured output as its own response. It passes k, a date value from the current
 * time, and p3, t1 and t2 when they are present, each URL-encoded. An empty k redirects to the
 * site root instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using BusinessRules;
namespace nest.admin.Seach
{
    public class key : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string tbid = string.Empty;

            // Only an empty k redirects; Redirect with true ends the response at once.
            if (Request["k"] == "") Response.Redirect("/", true);
            else
            {
                string kString = Request["k"];

                using (StringWriter sw = new StringWriter())
                {
                    // Server.Execute runs the target page in this same request and writes into sw.
                    // A missing optional value still leaves its "&", so segments such as "&&" can
                    // appear in the query.
                    System.Web.HttpContext.Current.Server.Execute("/seach/doSearch.aspx?k=" + HttpUtility.UrlEncode(kString) + "&date=" + Uri.EscapeDataString(DateTime.Now.ToString()) + "&" +
                        (Request["p3"] == null ? "" : "p3=" + HttpUtility.UrlEncode(Request["p3"])) + "&" + (Request["t1"] == null ? "" : "t1=" + HttpUtility.UrlEncode(Request["t1"])) + "&" +
                        (Request["t2"] == null ? "" : "t2=" + HttpUtility.UrlEncode(Request["t2"])), sw);
                    Response.Write(sw.ToString());
                }
            }
        }

        /// <summary>
        /// sql防注入
        /// </summary>
        /// <param name="strMessage"></param>
        /// <returns></returns>
        private string StringClear(string strMessage)
        {

            string[] sqlStr = { "master", ";", "'", "<", ">", "(", ")",
                                  "chr","mid","SCRIPT","script","document",
                                  "eval", "and", "exec","insert", "select", "delete", "update", "or", "truncate", "char", "declare", "join"
                               };
            // Each entry is removed by a plain case-sensitive Replace, in list order, so "select"
            // is stripped but "SELECT" is not.
            for (int i = 0; i < sqlStr.Length; i++)
            {
                strMessage = strMessage.Replace(sqlStr[i], string.Empty);
            }
            return strMessage;
        }
    }
}
