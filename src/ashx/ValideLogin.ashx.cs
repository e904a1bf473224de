/*
 * Tells a JSONP caller whether the current session has a signed-in user. The reply carries
 * retValue True when the session holds a non-empty userName, and False otherwise.
 */
using System;
using System.Web;
using System.Web.SessionState;

namespace nest.admin.ashx
{
    /// <summary>
    /// ValideLogin 验证登录
    /// </summary>
    public class ValideLogin : IHttpHandler, IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string userName = context.Session["userName"] == null ? "" : context.Session["userName"].ToString();
            string jsoncallback = (HttpContext.Current.Request["jsoncallback"] ?? "").Trim();
            // The callback name must be a dotted JavaScript identifier; otherwise it is dropped
            // and the reply is a bare parenthesized object.
            if (!IsCallbackName(jsoncallback))
            {
                jsoncallback = string.Empty;
            }
            if (userName == string.Empty)
            {
                context.Response.Write(jsoncallback + "({\"retValue\":\"False\"}" + ")");
                return;
            }
            context.Response.Write(jsoncallback + "({\"retValue\":\"True\"}" + ")");

        }

        internal static bool IsCallbackName(string name)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(name, @"^[A-Za-z_$][A-Za-z0-9_$]*(\.[A-Za-z_$][A-Za-z0-9_$]*)*$");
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
