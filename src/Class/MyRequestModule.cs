/*
 * Rewrites requests that arrive on a language subdomain so they run from the matching language
 * folder of the same site. Init subscribes handlers to four pipeline events, but only
 * context_BeginRequest does any work; the other three handlers are empty. That handler lets
 * through any path that already contains a language folder segment. Otherwise it takes the host's
 * first label, and if it is one of the listed codes it rewrites the path to "/code" plus the
 * lower-cased original path, keeping the query string as it came. Any exception while building the
 * path leaves the request unchanged.
 */
using System;
using System.Web;
using System.Text.RegularExpressions;
using System.IO;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace nest.admin.Class
{
    public class MyRequestModule : IHttpModule
    {
        #region IHttpModule 实现

        /// <summary>
        /// Raised only through OnExposeEvent.
        /// </summary>
        public event EventHandler ExposedEvent;

        public void Init(HttpApplication context)
        {
            context.AcquireRequestState += new EventHandler(context_AcquireRequestState);
            context.PreRequestHandlerExecute += new EventHandler(context_PreRequestHandlerExecute);
            context.BeginRequest += new EventHandler(context_BeginRequest);           
            context.EndRequest += new EventHandler(context_EndRequest);
        }

        /// <summary>
        /// 这里在Asp.net 内部调用
        /// 资源请求 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void context_AcquireRequestState(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 用于创建自定义的请求处理程序，这些请求处理程序需要对请求 URL 中的处理程序使用。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void context_PreRequestHandlerExecute(Object sender, EventArgs e)
        {            
        }

        /// <summary>
        /// 这一步将语言子域名的请求URL重写为对应语言目录下的执行路径
        /// 这一步类似于寻址过程，一个请求过来的虚拟地址，映射到实际名称空间的过程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void context_BeginRequest(Object sender, EventArgs e)
        {
            ToolClass.WriteLogs4Bug("进入context_BeginRequest");

            // A path that already contains a language folder, such as "/fra/news/", is left alone,
            // so requests aimed at a folder directly are not prefixed a second time.
            Regex noMatch = new Regex(@"/(en|ara|de|fra|it|jp|kor|pl|pt|ru|spa|th|vie)/",RegexOptions.IgnoreCase);     //aspx文件里的翻译不处理 

            HttpApplication app = sender as HttpApplication;            
            HttpContext currentContext = app.Context;

            //获取登录的URL
            var localPath = currentContext.Request.Url.LocalPath;  
            //获取当前访问的URL  卡巴斯基杀毒之类的 可能拦截，产生报错
            string curPath = currentContext.Request.Path;
            //获取当前文件的后缀名
            string extension = VirtualPathUtility.GetExtension(curPath);
            
            //过滤掉已存在短语言网站的情况
            if (noMatch.IsMatch(localPath))
                return;

            string virtualPath = string.Empty;
            string url = string.Empty;
            try
            {
                url = currentContext.Request.RawUrl.ToString();
            string exturl = currentContext.Request.Url.Authority;
            // Takes everything before the first dot of the host. A host with no dot makes IndexOf
            // return -1 and Substring throw, which the catch below turns into "no rewrite".
            string str = exturl.Substring(0, exturl.IndexOf("."));  //前缀
            Regex r = new Regex(@"^(en|ara|de|fra|it|jp|kor|pl|pt|ru|spa|th|vie)\.", RegexOptions.IgnoreCase);
            // The same language list as noMatch, but anchored to the start of the host and
            // followed by a dot, so "fra.site.example" matches and "frax.site.example" does not.
            Match m = r.Match(exturl);
            if (m.Success)
            {
                // q is where the query string starts, or the end of the URL if there is none; only
                // the part before it is lower-cased.
                int q = url.IndexOf('?') < 0 ? url.Length : url.IndexOf('?');   //查询串原样保留, 只小写路径
                virtualPath = "/" + str + url.Substring(0, q);   //拼装访问链接地址
                // Example: host "fra.site.example" and RawUrl "/News/Default.aspx?id=3" give q =
                // 18. The path becomes "/fra/news/default.aspx", then "/fra/news/", and "?id=3" is
                // added unchanged.
                virtualPath = virtualPath.ToLower().Replace("default.aspx", "") + url.Substring(q);
            }
            else
            {
                return;
            }
            }
            catch (Exception ex)
            {
                // A failure to parse the host or URL ends the handler without rewriting, so the
                // request continues on its original path.
                return;
            }

            ToolClass.WriteLogs4Bug("RealPath：" + virtualPath);
            currentContext.RewritePath(virtualPath, true);
        }

        private void context_EndRequest(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Raises ExposedEvent with this module as sender, and does nothing when no handler is
        /// subscribed.
        /// </summary>
        protected void OnExposeEvent(EventArgs e)
        {
            if (ExposedEvent != null)
                ExposedEvent(this, e);
        }

        public void Dispose()
        {
            
        }
        #endregion
    }
}
