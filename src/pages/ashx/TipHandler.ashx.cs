/*
 * On every request, sets a cookie named "nest" to "nest" for 60 days and answers "true".
 */
using System;
using System.Web;

namespace nest.admin.pages.ashx
{
    /// <summary>
    /// TipHandler 的摘要说明
    /// </summary>
    public class TipHandler : IHttpHandler
    {
        /// <summary>
        /// 写cookie值
        /// </summary>
        /// <param name="strName">名称</param> 
        /// <param name="strValue">值</param> 
        /// <param name="expires">过期时间 天</param> 
        public void WriteCookie(string strName, string strValue, int expires)
        {
            // Reuses the incoming cookie object when the browser sent one, otherwise creates it.
            // In both cases the value and a new expiry are sent back through AppendCookie.
            HttpCookie cookie = HttpContext.Current.Request.Cookies[strName];
            if (cookie == null)
            {
                cookie = new HttpCookie(strName);
            }
            cookie.Value = strValue;
            // Expiry is measured from the server's local clock, for example now plus 60 days.
            cookie.Expires = DateTime.Now.AddDays(expires);
            HttpContext.Current.Response.AppendCookie(cookie);
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            WriteCookie("nest", "nest", 60);
            context.Response.Write("true");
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
