/*
 * Answers every request with a plain-text message that this payment interface is not supported
 * yet, without reading any request parameters.
 */
using System.Web;

namespace nest.admin.ashx
{
    /// <summary>
    /// ChinaPay 的摘要说明
    /// </summary>
    public class ChinaPay : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            context.Response.Write("接口暂不支持！");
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
