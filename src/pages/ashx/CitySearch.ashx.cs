/*
 * Answers each request with the contents of ~/pages/customarea/citydata.txt as plain text, trimmed
 * at both ends.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace nest.admin.pages.ashx
{
    /// <summary>
    /// CitySearch 的摘要说明
    /// </summary>
    public class CitySearch : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            context.Response.Write(GetArea());
        }

        /// <summary>
        /// 得到城市数据
        /// </summary>
        /// <returns></returns>
        string GetArea()
        {
            StringBuilder strBuilder = new StringBuilder();
            string filePath = HttpContext.Current.Server.MapPath("~/pages/customarea/") + "citydata.txt";
            // A missing file is created empty so later requests find it, and this request returns
            // an empty string.
            if (!File.Exists(filePath))
            {
                File.Create(filePath).Dispose();
            }
            else
            {
                // Reading line by line and re-appending rewrites every line ending as
                // Environment.NewLine. The reader uses its default UTF-8 decoding with
                // byte-order-mark detection.
                using (StreamReader strReader = new StreamReader(filePath))
                {
                    string line;
                    while ((line = strReader.ReadLine()) != null)
                    {
                        strBuilder.AppendLine(line);
                    }
                }
            }

            return strBuilder.ToString().Trim();
        }

        public bool IsReusable
        {
            get
            {
                // ASP.NET creates a new handler for every request.
                return false;
            }
        }
    }
}
