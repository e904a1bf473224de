/*
 * Writes three mobile-adaptation sitemap files into the web application's physical root, one per
 * search engine, so that desktop news, supply and about pages map to their mobile counterparts.
 * CreateXML is the only entry point: it reads the host of the current request, checks for a "4g"
 * folder under the application path, and passes the host plus "4g" or "3g" to each writer. Each
 * writer returns early when its existence check finds the file; otherwise it builds the whole
 * document in a StringBuilder and creates or overwrites the file. Everything reads
 * HttpContext.Current, so calls must happen inside an ASP.NET request.
 */
#region Using Directives
using System;
using System.Text;
using System.IO;
using System.Web;
#endregion

namespace nest.admin.two
{
    /// <summary>
    /// Static and stateless: nothing is kept between calls, so every call recomputes the host and
    /// version folder and goes back to the file system.
    /// </summary>
    public class CreateSeoMobileXml
    {
        /// <summary>
        /// 公共的XML创建方法
        /// </summary>
        public static void CreateXML()
        {
            //1.判断当前域名
            string doMain = GetUrl();
            //2.判断是否有4G版本
            if (Check4g())
            {
                //有4G版本则创建指向4G版本XML
                //3.创建神马xml文件
                CreateShenMaXml(doMain, "4g");
                //4.创建搜狗xml文件
                CreateSouGouXml(doMain, "4g");
                //5.创建百度xml文件
                CreateBaiduXml(doMain, "4g");
            }
            else//无4G版本
            {
                //无4G版本则创建指向3G版本XML
                //3.创建神马xml文件
                CreateShenMaXml(doMain, "3g");
                //4.创建搜狗xml文件
                CreateSouGouXml(doMain, "3g");
                //5.创建百度xml文件
                CreateBaiduXml(doMain, "3g");
            }
        }

        /// <summary>
        /// 判断是否有4G版本
        /// </summary>
        static bool Check4g()
        {
            // Defaults to false, so when the folder is not found CreateXML falls back to the "3g"
            // target for all three files.
            bool has4g = false;
            //获取服务器根目录
            string DocumentRoot = HttpContext.Current.Request.PhysicalApplicationPath;
            //如果存在4g目录则有4G版本
            if (Directory.Exists(DocumentRoot + "/4g"))
            {
                // Only the folder's existence matters and its contents are never looked at, so
                // even an empty "4g" folder switches every sitemap to the 4G pages.
                has4g = true;
            }

            return has4g;
        }

        /// <summary>
        /// 获取当前域名
        /// </summary>
        static string GetUrl()
        {
            string domain;
            domain = HttpContext.Current.Request.Url.Host.ToString();
            // The host the administrator used to reach this page becomes the domain written into
            // every sitemap entry.
            return domain;
        }

        /// <summary>
        /// 创建神马xml文件
        /// </summary>
        /// <param name="doMain">域名</param>
        /// <param name="mobileVersion">版本</param>
        static void CreateShenMaXml(string doMain, string mobileVersion)
        {
            #region 定义文件名
            // One name serves both the early-exit check and the file written under the application
            // path.
            string XMLFile = "shenma_sitemap.xml";
            #endregion
            FileStream MyFs = null;
            #region 神马XML

            // A file found at "/" plus the name ends the method here, so it is not regenerated
            // even when the host or the version folder has changed since.
            if (File.Exists("/" + XMLFile))
            {
                return;
            }
            // The document is assembled fully in memory, so the file is opened only once the text
            // is complete.
            StringBuilder sb = new StringBuilder();
            //XML文件头
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            //URLSET开始
            sb.AppendLine("<urlset>");
            //URL开始
            sb.AppendLine("<url>");
            //pc站
            sb.AppendLine("<loc>http://" + doMain + "</loc>");
            //DATA开始
            sb.AppendLine("<data>");
            //DISPLAY开始
            sb.AppendLine("<display>");
            //移动站 URL 规则，${}作为占位符，例如$(1)
            sb.AppendLine("<pc_url_pattern>http://" + doMain + "/news/(\\d+).html</pc_url_pattern>");
            // Each url block pairs a desktop regex with a mobile template, and the digits captured
            // by (\d+) fill ${1}. Traced for host shop.test and version "4g": desktop
            // /news/15.html maps to /4g/new_article.aspx?id=15 on the same host.
            sb.AppendLine("<xhtml_url_pattern>http://" + doMain + "/" + mobileVersion + "/new_article.aspx?id=${1}</xhtml_url_pattern>");
            //DISPLAY结束
            sb.AppendLine("</display>");
            //DATA结束
            sb.AppendLine("</data>");
            //URL结束
            sb.AppendLine("</url>");


            //URL开始
            sb.AppendLine("<url>");
            //pc站
            sb.AppendLine("<loc>http://" + doMain + "</loc>");
            //DATA开始
            sb.AppendLine("<data>");
            //DISPLAY开始
            sb.AppendLine("<display>");
            //移动站 URL 规则，${}作为占位符，例如$(1)
            sb.AppendLine("<pc_url_pattern>http://" + doMain + "/supply/(\\d+).html</pc_url_pattern>");
            // Supply pages go to pro_article.aspx; with no 4g folder, /supply/7.html maps to
            // /3g/pro_article.aspx?id=7.
            sb.AppendLine("<xhtml_url_pattern>http://" + doMain + "/" + mobileVersion + "/pro_article.aspx?id=${1}</xhtml_url_pattern>");
            //DISPLAY结束
            sb.AppendLine("</display>");
            //DATA结束
            sb.AppendLine("</data>");
            //URL结束
            sb.AppendLine("</url>");

            //URL开始
            sb.AppendLine("<url>");
            //pc站
            sb.AppendLine("<loc>http://" + doMain + "</loc>");
            //DATA开始
            sb.AppendLine("<data>");
            //DISPLAY开始
            sb.AppendLine("<display>");
            //移动站 URL 规则，${}作为占位符，例如$(1)
            sb.AppendLine("<pc_url_pattern>http://" + doMain + "/about/about(\\d+).html</pc_url_pattern>");
            // The desktop pattern keeps the literal "about" before the number, so
            // /about/about3.html maps to about.aspx?id=3.
            sb.AppendLine("<xhtml_url_pattern>http://" + doMain + "/" + mobileVersion + "/about.aspx?id=${1}</xhtml_url_pattern>");
            //DISPLAY结束
            sb.AppendLine("</display>");
            //DATA结束
            sb.AppendLine("</data>");
            //URL结束
            sb.AppendLine("</url>");
            //URLSET结束
            sb.AppendLine("</urlset>");
            // FileMode.Create truncates an existing file or makes a new one, placed in the
            // application's physical root rather than the process's current directory.
            MyFs = new FileStream(HttpContext.Current.Request.PhysicalApplicationPath + "/" + XMLFile, FileMode.Create);
            // A StreamWriter built on a stream writes UTF-8 without a byte-order mark, which
            // agrees with the encoding named in the XML declaration.
            StreamWriter MySw = new StreamWriter(MyFs);
            // One more newline follows the last line, which AppendLine has already ended.
            MySw.Write(sb.ToString() + System.Environment.NewLine);
            MySw.Flush();
            // Closing the writer also closes the stream beneath it, so the MyFs.Close call that
            // follows has nothing left to release.
            MySw.Close();
            MyFs.Close();
            #endregion
        }

        /// <summary>
        /// 创建搜狗xml文件
        /// </summary>
        /// <param name="doMain">域名</param>
        /// <param name="mobileVersion">版本</param>
        static void CreateSouGouXml(string doMain, string mobileVersion)
        {
            #region 定义文件名
            // Sogou variant with the same three mappings, but each block uses url_pattern instead
            // of xhtml_url_pattern and adds a concrete desktop and mobile sample pair plus a fixed
            // version element.
            string XMLFile = "sougou_sitemap.xml";
            #endregion
            FileStream MyFs = null;
            #region 搜狗XML

            // Same early exit as the Shenma writer: a file found at "/" plus this name stops the
            // method before anything is built.
            if (File.Exists("/" + XMLFile))
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            //XML文件头
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>");
            //URLSET开始
            sb.AppendLine("<urlset>");
            //URL开始
            sb.AppendLine("<url>");
            //pc站
            sb.AppendLine("<loc>http://" + doMain + "</loc>");
            //DATA开始
            sb.AppendLine("<data>");
            //DISPLAY开始
            sb.AppendLine("<display>");
            //移动站 URL 规则，${}作为占位符，例如$(1)
            sb.AppendLine("<pc_url_pattern>http://" + doMain + "/news/(\\d+).html</pc_url_pattern>");
            // ${1} receives the digits captured by the pc pattern above; for id 1 this yields
            // exactly the wap_sample written two lines below.
            sb.AppendLine("<url_pattern>http://" + doMain + "/" + mobileVersion + "/new_article.aspx?id=${1}</url_pattern>");
            // The samples use id 1, so with version "4g" the pair is /news/1.html and
            // /4g/new_article.aspx?id=1.
            sb.AppendLine("<pc_sample>http://" + doMain + "/news/1.html</pc_sample>");
            sb.AppendLine("<wap_sample>http://" + doMain + "/" + mobileVersion + "/new_article.aspx?id=1</wap_sample>");
            // Fixed literal written into every block; no argument changes it.
            sb.AppendLine("<version>7</version>");
            //DISPLAY结束
            sb.AppendLine("</display>");
            //DATA结束
            sb.AppendLine("</data>");
            //URL结束
            sb.AppendLine("</url>");

            //URL开始
            sb.AppendLine("<url>");
            //pc站
            sb.AppendLine("<loc>http://" + doMain + "</loc>");
            //DATA开始
            sb.AppendLine("<data>");
            //DISPLAY开始
            sb.AppendLine("<display>");
            //移动站 URL 规则，${}作为占位符，例如$(1)
            sb.AppendLine("<pc_url_pattern>http://" + doMain + "/supply/(\\d+).html</pc_url_pattern>");
            // Supply mapping, e.g. /supply/42.html becomes /{version}/pro_article.aspx?id=42.
            sb.AppendLine("<url_pattern>http://" + doMain + "/" + mobileVersion + "/pro_article.aspx?id=${1}</url_pattern>");
            sb.AppendLine("<pc_sample>http://" + doMain + "/supply/1.html</pc_sample>");
            sb.AppendLine("<wap_sample>http://" + doMain + "/" + mobileVersion + "/pro_article.aspx?id=1</wap_sample>");
            sb.AppendLine("<version >7</version>");
            //DISPLAY结束
            sb.AppendLine("</display>");
            //DATA结束
            sb.AppendLine("</data>");
            //URL结束
            sb.AppendLine("</url>");

            //URL开始
            sb.AppendLine("<url>");
            //pc站
            sb.AppendLine("<loc>http://" + doMain + "</loc>");
            //DATA开始
            sb.AppendLine("<data>");
            //DISPLAY开始
            sb.AppendLine("<display>");
            //移动站 URL 规则，${}作为占位符，例如$(1)
            sb.AppendLine("<pc_url_pattern>http://" + doMain + "/about/about(\\d+).html</pc_url_pattern>");
            sb.AppendLine("<url_pattern>http://" + doMain + "/" + mobileVersion + "/about.aspx?id=${1}</url_pattern>");
            sb.AppendLine("<pc_sample>http://" + doMain + "/about/about1.html</pc_sample>");
            sb.AppendLine("<wap_sample>http://" + doMain + "/" + mobileVersion + "/about.aspx?id=1</wap_sample>");
            sb.AppendLine("<version>7</version>");
            //DISPLAY结束
            sb.AppendLine("</display>");
            //DATA结束
            sb.AppendLine("</data>");
            //URL结束
            sb.AppendLine("</url>");
            //URLSET结束
            sb.AppendLine("</urlset>");
            // Same write sequence as the Shenma writer: create or truncate under the application
            // path, write, flush, then close.
            MyFs = new FileStream(HttpContext.Current.Request.PhysicalApplicationPath + "/" + XMLFile, FileMode.Create);
            StreamWriter MySw = new StreamWriter(MyFs);
            MySw.Write(sb.ToString() + System.Environment.NewLine);
            MySw.Flush();
            MySw.Close();
            MyFs.Close();
            #endregion
        }

        /// <summary>
        /// 创建百度xml文件
        /// </summary>
        /// <param name="doMain">域名</param>
        /// <param name="mobileVersion">版本</param>
        static void CreateBaiduXml(string doMain, string mobileVersion)
        {
            #region 定义文件名
            // Baidu variant: each block also carries lastmod, changefreq and priority, and gives
            // the same mobile target twice, under xhtml_url_pattern and wml_url_pattern.
            string XMLFile = "baidu_sitemap.xml";
            #endregion
            FileStream MyFs = null;
            #region 百度XML

            // Same early exit as the other writers, checked before any text is built.
            if (File.Exists("/" + XMLFile))
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            //XML文件头
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            //URLSET开始
            sb.AppendLine("<urlset>");
            //URL开始
            sb.AppendLine("<url>");
            //pc站
            sb.AppendLine("<loc>http://" + doMain + "</loc>");
            //最近更新时间
            sb.AppendLine("<lastmod>" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + "</lastmod>");
            //更新频率选项如下 always(经常) hourly(每小时) daily(每天) weekly(每周) monthly(每月) yearly(每年) never(不写入)
            sb.AppendLine("<changefreq>always</changefreq>");
            //优先级0.1-1.0之间实数，权重依次递增
            sb.AppendLine("<priority>1.0</priority>");
            //DATA开始
            sb.AppendLine("<data>");
            //DISPLAY开始
            sb.AppendLine("<display>");
            //移动站 URL 规则，${}作为占位符，例如$(1)
            sb.AppendLine("<pc_url_pattern>http://" + doMain + "/news/(\\d+).html</pc_url_pattern>");
            // Both templates point to one page, so both mobile formats get identical URLs;
            // /news/9.html maps to /{version}/new_article.aspx?id=9 in each.
            sb.AppendLine("<xhtml_url_pattern>http://" + doMain + "/" + mobileVersion + "/new_article.aspx?id=${1}</xhtml_url_pattern>");
            sb.AppendLine("<wml_url_pattern>http://" + doMain + "/" + mobileVersion + "/new_article.aspx?id=${1}</wml_url_pattern>");
            //DISPLAY结束
            sb.AppendLine("</display>");
            //DATA结束
            sb.AppendLine("</data>");
            //URL结束
            sb.AppendLine("</url>");


            //URL开始
            sb.AppendLine("<url>");
            //pc站
            sb.AppendLine("<loc>http://" + doMain + "</loc>");
            //最近更新时间
            sb.AppendLine("<lastmod>" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + "</lastmod>");
            //更新频率选项如下 always(经常) hourly(每小时) daily(每天) weekly(每周) monthly(每月) yearly(每年) never(不写入)
            sb.AppendLine("<changefreq>always</changefreq>");
            //优先级0.1-1.0之间实数，权重依次递增
            sb.AppendLine("<priority>1.0</priority>");
            //DATA开始
            sb.AppendLine("<data>");
            //DISPLAY开始
            sb.AppendLine("<display>");
            //移动站 URL 规则，${}作为占位符，例如$(1)
            sb.AppendLine("<pc_url_pattern>http://" + doMain + "/supply/(\\d+).html</pc_url_pattern>");
            // Supply pages likewise map to pro_article.aspx under both template elements.
            sb.AppendLine("<xhtml_url_pattern>http://" + doMain + "/" + mobileVersion + "/pro_article.aspx?id=${1}</xhtml_url_pattern>");
            sb.AppendLine("<wml_url_pattern>http://" + doMain + "/" + mobileVersion + "/pro_article.aspx?id=${1}</wml_url_pattern>");
            //DISPLAY结束
            sb.AppendLine("</display>");
            //DATA结束
            sb.AppendLine("</data>");
            //URL结束
            sb.AppendLine("</url>");

            //URL开始
            sb.AppendLine("<url>");
            //pc站
            sb.AppendLine("<loc>http://" + doMain + "</loc>");
            //最近更新时间
            sb.AppendLine("<lastmod>" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + "</lastmod>");
            //更新频率选项如下 always(经常) hourly(每小时) daily(每天) weekly(每周) monthly(每月) yearly(每年) never(不写入)
            sb.AppendLine("<changefreq>always</changefreq>");
            //优先级0.1-1.0之间实数，权重依次递增
            sb.AppendLine("<priority>1.0</priority>");
            //DATA开始
            sb.AppendLine("<data>");
            //DISPLAY开始
            sb.AppendLine("<display>");
            //移动站 URL 规则，${}作为占位符，例如$(1)
            sb.AppendLine("<pc_url_pattern>http://" + doMain + "/about/about(\\d+).html</pc_url_pattern>");
            // Like the Shenma file, the desktop pattern keeps the "about" prefix before the
            // captured number.
            sb.AppendLine("<xhtml_url_pattern>http://" + doMain + "/" + mobileVersion + "/about.aspx?id=${1}</xhtml_url_pattern>");
            sb.AppendLine("<wml_url_pattern>http://" + doMain + "/" + mobileVersion + "/about.aspx?id=${1}</wml_url_pattern>");
            //DISPLAY结束
            sb.AppendLine("</display>");
            //DATA结束
            sb.AppendLine("</data>");
            //URL结束
            sb.AppendLine("</url>");
            //URLSET结束
            sb.AppendLine("</urlset>");
            // lastmod is computed while the text is built, so each regeneration stamps the day
            // before the run, formatted as zero-padded year-month-day.
            MyFs = new FileStream(HttpContext.Current.Request.PhysicalApplicationPath + "/" + XMLFile, FileMode.Create);
            StreamWriter MySw = new StreamWriter(MyFs);
            MySw.Write(sb.ToString() + System.Environment.NewLine);
            MySw.Flush();
            MySw.Close();
            MyFs.Close();
            #endregion
        }
    }
}
