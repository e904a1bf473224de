/*
 * Serves a page by compiling it in-process and returning its captured output. ProcessRequest maps
 * the request host and path to a virtual path and has BuildManager build that page's handler. It
 * runs the handler with Server.Execute into a StringWriter, then writes the text and ends the
 * response. Hosts whose first label is one of the listed language codes are served from a folder
 * named after that label; other hosts keep their own path. GrabPage is a separate helper that
 * downloads a URL as text.
 */
using System;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;
using System.Net;
using System.IO;
using System.Web.Compilation;

namespace nest.admin.Class
{
    public class UrlRewriterShow : IHttpHandler
    {
        #region IHttpHandler 成员
        public void ProcessRequest(HttpContext Context)
        {
            string url = "";
            string t = "";
            try
            {
                // Lowercased path with every "default.aspx" removed, so "/Default.aspx" becomes
                // "/". It is set before the host parsing so the catch below can still use it.
                t = Context.Request.Url.AbsolutePath.ToLower().Replace("default.aspx", "");
                string host = Context.Request.Url.Authority;
                // Text before the first dot of the authority. A host with no dot, such as
                // "localhost:8080", gives IndexOf -1, so Substring throws and the catch applies
                // the non-language mapping.
                string domain = host.Substring(0, host.IndexOf("."));
                // Anchored at the start, so only a host that begins with a language code and a
                // dot, such as "en.site.com", takes the language branch.
                var reg = new Regex(@"^(en|ara|de|fra|it|jp|kor|pl|pt|ru|spa|th|vie)\.", RegexOptions.IgnoreCase);
                var match = reg.Match(host);
                if (match.Success)
                {
                    // Host "en.site.com" with path "/news" gives "/en/news/index.html". A path
                    // that already names a page, "/a.html", gives "/en/a.html".
                    url = "/" + domain + t;
                    if (t.IndexOf(".html") < 0)
                        url += "/index.html";
                }
                else
                {
                    // At the site root, a generated static /index.html on disk is preferred over
                    // default.aspx.
                    if (t == "/")
                    {
                        if (File.Exists(Context.Server.MapPath("/index.html")))
                            t += "index.html";
                        else
                            t += "default.aspx";
                    }
                    url = t;
                }
            }
            catch (Exception e)
            {
                if (t == "/")
                {
                    if (File.Exists(Context.Server.MapPath("/index.html")))
                        t += "index.html";
                    else
                        t += "default.aspx";
                }
                url = t;
            }
            string html = "";
            StringWriter output = new StringWriter();
            try
            {
                //加载实例
                IHttpHandler handle = BuildManager.CreateInstanceFromVirtualPath(url, typeof(IHttpHandler)) as IHttpHandler;
                // CreateInstanceFromVirtualPath compiles the page at url and returns its handler.
                // Server.Execute runs it with output sent to the StringWriter instead of the live
                // response, so the whole text can be written at once.
                Context.Server.Execute(handle, output, false);
                html = output.ToString();
            }
            catch (Exception e)
            {
                // Any build or execution failure propagates to ASP.NET unchanged.
                throw;
            }
            Context.Response.Write(html);
            // Response.End stops the request here, so nothing further is written to the response.
            Context.Response.End();
        }
        #endregion

        /// <summary>
        /// 抓取页面
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="cookies">请求携带的cookies</param>
        /// <returns></returns>
        public string GrabPage(string url, CookieContainer cookies = null)
        {
            // Sends a GET to url, attaching the cookie container when one is passed, and returns
            // the body text. Any exception, including those GetResponse throws for error statuses,
            // yields an empty string.
            try
            {
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
                if (cookies != null)
                {
                    request.CookieContainer = cookies;
                }
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                WebHeaderCollection responseHeader = response.Headers;
                StreamReader sr = null;
                // Decodes as UTF-8 when the lowercased header text mentions utf-8 after its first
                // character; otherwise decodes as gb2312.
                if (responseHeader.ToString().ToLower().IndexOf("utf-8") > 0)
                    sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                else
                    sr = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("gb2312"));
                string html = sr.ReadToEnd();
                if (sr != null)
                {
                    sr.Close();
                    sr.Dispose();
                }
                if (response != null)
                    response.Close();
                return html;
            }
            catch (Exception e)
            {
                return "";
            }
        }

        public bool IsReusable
        {
            // False, so ASP.NET creates a fresh handler for each request.
            get { return false; }
        }
    }
}
