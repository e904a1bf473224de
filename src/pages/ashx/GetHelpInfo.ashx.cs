/*
 * Finds the HelpDesc whose keycode equals the keycode request value in HelpDescHandler.CacheData,
 * then writes its URL-decoded memo as plain text, or an empty body when none matches.
 */
using System.Collections.Generic;
using System.Web;

namespace nest.admin.pages.ashx
{
    public class HelpHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            HelpDescHandler handler = new HelpDescHandler();
            List<HelpDesc> helps = handler.CacheData();
            // Find returns the first match, so with duplicate keycodes only the first entry is
            // served.
            HelpDesc desc = helps.Find(n => n.keycode == context.Request["keycode"]);
            if (desc == null)
            {
                context.Response.Write("");
            }
            else
            {
                context.Response.Write(HttpUtility.UrlDecode(desc.memo));
            }
           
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
