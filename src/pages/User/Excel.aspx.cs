/*
 * Returns the content request value as a downloaded .htm file: the name comes from the file query
 * value or defaults to a URL-encoded name plus today's yyyyMMdd date. The content is URL-decoded
 * as UTF-8 and wrapped in a minimal HTML page with a small stylesheet.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;

namespace nest.admin.pages.User
{
    public class Excel : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The default name is URL-encoded so its non-ASCII text survives in the
            // Content-Disposition header; a supplied name is used as given.
            string fileName = Request.QueryString["file"] == null ? HttpUtility.UrlEncode("关键词排名" + DateTime.Now.ToString("yyyyMMdd")) : Request.QueryString["file"];
            Response.AddHeader("Content-Disposition", "attachment;filename=" + fileName + ".htm");
            Response.ContentType = "application/ms-html";
            Response.ContentEncoding = System.Text.Encoding.GetEncoding("utf-8");
            Response.Charset = "utf-8";
            Response.Write("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /><style type=\"text/css\">* {font-size:12px;line-height:180%;}</style></head><body>");
            // Elements with id=spanhistory get an inline display:none, so they are hidden in the
            // downloaded file.
            Response.Write(HttpUtility.UrlDecode(Request["content"], System.Text.Encoding.GetEncoding("utf-8")).Replace("id=spanhistory", "id=spanhistory style='display:none'"));
            Response.Write("</body></html>");
            // Ends the response so only this HTML is sent and none of the page's own markup.
            Response.End();
        }
    }
}
