/*
 * Produces the site home page. Page_Load first finds where mobile visitors belong, from /murl.txt
 * or a /3g/ or /4g/ folder. On that mobile host it executes the folder's index.aspx for every
 * client; elsewhere it redirects phones that isMobile detects. Desktop requests resolve the
 * canonical URL and cid, cached in /url.txt and /cid.txt and refreshed from the Company table
 * after 30 days. They also start a background lookup whose answer in Application["nestoutdate"]
 * can redirect later requests, and they enforce the canonical host. Finally the generated home
 * page is moved into /pages/seo/index.html, given mobile-agent meta tags, and written out.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BusinessRules;
using System.IO;
using System.Net;

namespace nest.admin
{
    public partial class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 判断手机访问
            var url = Request.Url.Authority.ToLower();
            var murl = Server.MapPath("/url.txt");
            var cid_txt = Server.MapPath("/cid.txt");
            var mobileurl = Server.MapPath("/murl.txt");
            // Mobile pages live in /3g/ unless a /4g/ folder exists.
            string dir = "/3g/";
            if (Directory.Exists(Server.MapPath("/4g/")))
            {
                dir = "/4g/";
            }

            if (File.Exists(mobileurl))
            {
                StreamReader sr = new StreamReader(new FileStream(mobileurl, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default);
                try
                {
                    mobileurl = sr.ReadToEnd();
                    if (mobileurl.Trim().Equals(""))
                    {
                        mobileurl = dir;
                    }
                    else
                    {
                        mobileurl = "http://" + mobileurl.Trim();
                    }
                }
                finally
                {
                    if (sr != null)
                        sr.Dispose();
                }
            }
            else
            {
                mobileurl = dir;
            }

            // Any agent query parameter skips mobile detection and sends the request down the
            // desktop path.
            if (Request.QueryString["agent"] == null && isMobile())
            {

                // The scheme is stripped so the mobile URL compares with the request authority.
                // When mobileurl is only the folder path, such as "/3g/", it never equals an
                // authority, so phones are redirected to that folder.
                if (url.Equals(mobileurl.ToLower().Replace("http:/" + "/", "")))
                {
                    try
                    {
                        StringWriter sw = new StringWriter();
                        try
                        {
                            // Response.End raises ThreadAbortException, and the runtime rethrows
                            // it after the empty catch, so the request still ends. Other errors
                            // from the mobile page are ignored and Page_Load returns.
                            Server.Execute(dir + "index.aspx", sw);
                            Response.Write(sw);
                            Response.End();

                        }
                        finally
                        {
                            if (sw != null)
                                sw.Dispose();
                        }

                    }
                    catch (Exception ex)
                    {
                    }
                }
                else
                {
                    // The Replace removes a literal backslash followed by n from the target, not
                    // line breaks. The true argument ends the request after the redirect.
                    Response.Redirect(mobileurl.Replace("\\n", ""), true);
                }
            }
            else
            {
                #endregion

                #region PC
                // On the mobile host even desktop clients get the mobile index. If that fails,
                // processing continues with the desktop logic below.
                if (url.Equals(mobileurl.ToLower().Replace("http:/" + "/", "")))
                {
                    try
                    {
                        StringWriter sw = new StringWriter();
                        try
                        {
                            Server.Execute(dir + "index.aspx", sw);
                            Response.Write(sw);
                            Response.End();
                        }
                        finally
                        {
                            if (sw != null)
                                sw.Dispose();
                        }

                    }
                    catch (Exception ex)
                    {
                    }
                }
                #endregion

                #region 域名判断
                // url.txt is used for 30 days after its last write, and only while cid.txt exists.
                // Otherwise both files are rewritten from the first Company row: url from the
                // first column and cid from the second.
                if (File.Exists(cid_txt) && File.Exists(murl) && File.GetLastWriteTime(murl).AddDays(30) > DateTime.Now)
                {
                    StreamReader sr = new StreamReader(new FileStream(murl, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.Default);
                    try
                    {
                        murl = sr.ReadToEnd();
                    }
                    finally
                    {
                        if (sr != null)
                            sr.Dispose();
                    }
                }
                else
                {
                    try
                    {
                        DataSet ds = (DataSet)CFactory.CGetData("<Company needitem=\"url,cid\" pagesize=\"1\"/>");
                        try
                        {
                            // FileMode.Create truncates url.txt. Any failure in this refresh,
                            // including an empty table, is ignored, and murl keeps its previous
                            // value.
                            FileStream fs = new FileStream(murl, FileMode.Create, FileAccess.Write, FileShare.Write);
                            try
                            {
                                StreamWriter sw = new StreamWriter(fs, Encoding.Default);
                                try
                                {
                                    murl = ds.Tables[0].Rows[0][0].ToString();
                                    sw.Write(murl);
                                }
                                finally
                                {
                                    if (sw != null)
                                        sw.Dispose();
                                }
                            }
                            finally
                            {
                                if (fs != null)
                                    fs.Dispose();
                            }

                            fs = new FileStream(cid_txt, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Write);
                            try
                            {
                                StreamWriter sw = new StreamWriter(fs, Encoding.Default);
                                try
                                {
                                    sw.Write(ds.Tables[0].Rows[0][1].ToString());
                                }
                                finally
                                {
                                    if (sw != null)
                                        sw.Dispose();
                                }
                            }
                            finally
                            {
                                if (fs != null)
                                    fs.Dispose();
                            }

                        }
                        finally
                        {
                            if (ds != null)
                                ds.Dispose();
                        }

                    }
                    catch
                    { }
                }

                //访问cid.txt判断是否过期
                if (File.Exists(cid_txt) || Request.QueryString["cache"] != null)
                {
                    ThreadStart CallGetCids = new ThreadStart(delegate()
                    {
                        try
                        {
                            // FileShare.None makes a concurrent open of cid.txt fail. That
                            // failure, like a failed download, is ignored and leaves the stored
                            // answer unchanged. The captured cid_txt variable is overwritten with
                            // the file contents.
                            using (StreamReader sr = new StreamReader(new FileStream(cid_txt, FileMode.Open, FileAccess.Read, FileShare.None),
                   Encoding.Default))
                            {
                                cid_txt = sr.ReadToEnd();
                            }
                            using (WebClient Wb = new WebClient())
                            {
                                string result = Wb.DownloadString("http://stats.example/statapi.aspx?cid=" + cid_txt);
                                Application["nestoutdate"] = result;
                            }

                        }
                        catch { }
                    });
                    new Thread(CallGetCids).Start();

                }
                // A stored answer other than "0" is used as a URL, and every home page request is
                // redirected there.
                if (Application["nestoutdate"] != null && !Application["nestoutdate"].ToString().Equals("0"))
                {
                    Response.Redirect(Application["nestoutdate"].ToString(), true);
                }
                string urlo = Request.Url.Authority;
                if (murl.Equals(urlo))
                {

                }
                else if (murl.Contains("." + urlo))
                {
                    Response.Status = "301 Moved Permanently";
                    Response.AddHeader("Location", "http://" + @murl);
                    Response.End();

                }
                else
                {
                    // Any other host is judged by its first label. A language code, such as "en"
                    // from "en.site.com", returns from Page_Load and leaves normal page rendering
                    // to answer; other hosts fall through to the home page.
                    var str = urlo.Split('.')[0];
                    var reg = new System.Text.RegularExpressions.Regex(str);
                    var arr = new string[] { "en", "ara", "de", "fra", "it", "jp", "kor", "pl", "pt", "ru", "spa", "th", "vie" };
                    bool isExit = arr.Contains(str);

                    if (isExit)
                    {
                        return;
                    }
                }
                #endregion

                

                // A freshly generated /index.html is copied over /pages/seo/index.html and then
                // deleted, so later requests read only the copy.
                var iPath = Server.MapPath("/index.html");
                var newPath = Server.MapPath("/pages/seo/index.html");
                string html = string.Empty;
                if (File.Exists(iPath) || File.Exists(newPath))
                {
                    if (File.Exists(iPath))
                    {
                        File.Copy(iPath, newPath, true);
                        File.Delete(iPath);
                    }
                    FileInfo fInfo = new FileInfo(newPath);
                    FileStream fStream = null;
                    StreamReader sr = null;
                    bool flag = true;
                    try
                    {
                        // FileShare.ReadWrite lets the read succeed while another process has the
                        // file open for writing.
                        fStream = new FileStream(newPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        try
                        {
                            sr = new StreamReader(fStream, Encoding.Default);
                            try
                            {
                                html = sr.ReadToEnd();
                            }
                            finally
                            {
                                if (sr != null)
                                    sr.Dispose();
                            }
                            
                            mobileurl = mobileurl.Equals(dir) ? "http://" + murl + dir : mobileurl;

                            var mobileMeta = "<meta http-equiv=\"mobile-agent\" content=\"format=xhtml; url=" + mobileurl +
                                "\"><meta http-equiv=\"mobile-agent\" content=\"format=html5; url=" + mobileurl +
                                "\"><meta http-equiv=\"Cache-Control\" content=\"no-transform \" />";
                            // Replace inserts the tags after every closing title tag. The result
                            // and the file's write time are also stored in Application["Index"]
                            // and Application["FileTime"].
                            html = html.Replace("</title>", "</title>" + mobileMeta);
                            Application["Index"] = html;
                            Application["FileTime"] = fInfo.LastWriteTime;
                        }
                        finally
                        {
                            if (fStream != null)
                                fStream.Dispose();
                        }

                    }
                    catch
                    {

                    }
                }
                else
                {
                    html = "首页没有生成！";
                }

                // Read errors are ignored above, so html may still be empty here.
                Response.Write(html);
                Response.End();
            }

        }

        /// <summary>
        /// 判断手机访问
        /// </summary>
        /// <returns></returns>
        private bool isMobile()
        {
            // A missing user agent is treated as empty text, which never counts as mobile.
            string kw = (Request.UserAgent ?? "").ToLower();
            // Taken together, the nested checks return true only when the agent contains none of
            // "windows nt", "macintosh" or "ipad" and does contain one of the keywords below. An
            // agent with "Linux; Android 10" matches "android"; an iPad agent is never mobile.
            if ((!kw.Contains("windows nt")) || (kw.Contains("windows nt") && kw.Contains("compatible; msie 9.0;")))
            {
                if (!kw.Contains("windows nt") && (!kw.Contains("macintosh")))
                {
                    if (!kw.Contains("ipad"))
                    {
                        string[] mobileKeywords = new string[] { "nokia", "sony", "ericsson", "mot", "samsung", "htc", "sgh", "lg", "sharp", "sie-", "philips", "panasonic", "alcatel", "lenovo", "iphone", "ipod", "blackberry", "meizu", "android", "netfront", "symbian", "ucweb", "windowsce", "palm", "operamini", "operamobi", "opera mobi", "openwave", "nexusone", "cldc", "midp", "wap", "mobile", "huawei" };
                        // These are plain substring tests, so short keywords such as "lg" or "mot"
                        // also match inside longer words.
                        foreach (string keyword in mobileKeywords)
                        {
                            if (kw.Contains(keyword))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
