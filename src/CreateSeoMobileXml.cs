/*
 * Writes three mobile-adaptation sitemap files into the application's physical root, one each for
 * the Shenma, Sogou and Baidu search engines. CreateXML reads the request host and decides whether
 * mobile pages live under a "4g" or a "3g" folder, then passes both to each writer. Every file
 * maps the same three desktop URL patterns (news/N.html, supply/N.html, about/aboutN.html) to the
 * matching mobile .aspx page. In each mapping, ${1} stands for the number captured by (\d+). All
 * methods read HttpContext.Current, so they work only while a request is being handled.
 */
using System;
using System.Web;

namespace nest.admin
{
    /// <summary>
    /// CreateSeoMobileXml 的摘要说明
    /// </summary>
    public class CreateSeoMobileXml
    {
        /// <summary>
        /// 创建搜索Xml
        /// </summary>
        public static void CreateXML()
        {

            string doMin = GetUrl();
            //开启移动4G版建站
            if (Check4g())
            {
                //生成神码Xml
                CreateShenMaXml(doMin, "4g");
                //生成搜狗Xml
                CreateSouGouXml(doMin, "4g");
                //生成百度Xml
                CreateBaiduXml(doMin, "4g");
            }
            else
            {
                //生成神码Xml
                CreateShenMaXml(doMin, "3g");
                //生成搜狗Xml
                CreateSouGouXml(doMin, "3g");
                //生成百度Xml
                CreateBaiduXml(doMin, "3g");
            }
        }

        /// <summary>
        /// 检查4g文件夹
        /// </summary>
        /// <returns></returns>
        static bool Check4g()
        {
            // True only when a directory named 4g exists directly under the application's physical
            // path.
            bool has4g = false;
            string Path = HttpContext.Current.Request.PhysicalApplicationPath;
            if (System.IO.Directory.Exists(Path + "/4g"))
            {
                has4g = true;
            }
            return has4g;
        }

        /// <summary>
        /// 获得主机Url
        /// </summary>
        /// <returns></returns>
        static string GetUrl()
        {
            // Uri.Host leaves out the port, so a site served on a non-default port gets sitemap
            // URLs without it.
            return HttpContext.Current.Request.Url.Host.ToString();
        }


        /// <summary>
        /// 生成神马搜索Xml
        /// </summary>
        static void CreateShenMaXml(string doMain, string mobileVersion)
        {
            // Shenma format: each <url> entry carries the site root in <loc> and a
            // pc_url_pattern/xhtml_url_pattern pair. The desktop pattern is a regular expression,
            // and the mobile pattern reuses its first capture group.
            string fileName = "shenma_sitemap.xml";
            System.IO.FileStream objFile = null;
            // Writing happens only when File.Exists finds no file at "/" + fileName; an existing
            // file there leaves everything untouched.
            if (System.IO.File.Exists("/" + fileName))
            {
            }
            else
            {
                // The whole document is assembled in memory first, so the file is opened only once
                // its text is complete.
                System.Text.StringBuilder info = new System.Text.StringBuilder();
                info.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                info.AppendLine("<urlset>");
                info.AppendLine("<url>");
                // <loc> holds the same site root in all three entries; only the patterns differ.
                info.AppendLine("<loc>http://" + doMain + "</loc>");
                info.AppendLine("<data>");
                info.AppendLine("<display>");
                // The doubled backslash is C# escaping, so the file contains (\d+), which captures
                // the numeric page id: news/25.html maps to new_article.aspx?id=25.
                info.AppendLine("<pc_url_pattern>http://" + doMain + "/news/(\\d+).html</pc_url_pattern>");
                info.AppendLine("<xhtml_url_pattern>http://" + doMain + "/" + mobileVersion + "/new_article.aspx?id=${1}</xhtml_url_pattern>");
                info.AppendLine("</display>");
                info.AppendLine("</data>");
                info.AppendLine("</url>");
                // The second entry repeats the structure for product pages under /supply/, mapped
                // to pro_article.aspx.
                info.AppendLine("<url>");
                info.AppendLine("<loc>http://" + doMain + "</loc>");
                info.AppendLine("<data>");
                info.AppendLine("<display>");
                info.AppendLine("<pc_url_pattern>http://" + doMain + "/supply/(\\d+).html</pc_url_pattern>");
                info.AppendLine("<xhtml_url_pattern>http://" + doMain + "/" + mobileVersion + "/pro_article.aspx?id=${1}</xhtml_url_pattern>");
                info.AppendLine("</display>");
                info.AppendLine("</data>");
                info.AppendLine("</url>");
                // The third entry maps /about/aboutN.html, where the number follows the literal
                // "about", to about.aspx with the same id.
                info.AppendLine("<url>");
                info.AppendLine("<loc>http://" + doMain + "</loc>");
                info.AppendLine("<data>");
                info.AppendLine("<display>");
                info.AppendLine("<pc_url_pattern>http://" + doMain + "/about/about(\\d+).html</pc_url_pattern>");
                info.AppendLine("<xhtml_url_pattern>http://" + doMain + "/" + mobileVersion + "/about.aspx?id=${1}</xhtml_url_pattern>");
                info.AppendLine("</display>");
                info.AppendLine("</data>");
                info.AppendLine("</url>");
                info.AppendLine("</urlset>");


                // FileMode.Create overwrites any file already at the target. StreamWriter(Stream)
                // writes UTF-8 without a byte-order mark, which matches the encoding declared in
                // the XML header. The extra Environment.NewLine follows the one AppendLine already
                // added after </urlset>.
                objFile = new System.IO.FileStream(HttpContext.Current.Request.PhysicalApplicationPath + "/" + fileName, System.IO.FileMode.Create);
                System.IO.StreamWriter sw = new System.IO.StreamWriter(objFile);
                sw.Write(info.ToString() + Environment.NewLine);
                sw.Flush();
                // Closing the writer also closes objFile, so the separate Close afterwards has no
                // further effect.
                sw.Close();
                objFile.Close();
            }
        }







        /// <summary>
        /// 生成搜狗搜索Xml
        /// </summary>
        static void CreateSouGouXml(string doMain, string mobileVersion)
        {
            // Sogou format: besides the desktop pattern and url_pattern, each entry gives a
            // concrete pc_sample/wap_sample pair and a <version> value of 7.
            string fileName = "sougou_sitemap.xml";
            System.IO.FileStream objFile = null;
            if (System.IO.File.Exists("/" + fileName))
            {
            }
            else
            {
                System.Text.StringBuilder info = new System.Text.StringBuilder();
                info.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>");
                info.AppendLine("<urlset>");
                info.AppendLine("<url>");
                info.AppendLine("<loc>http://" + doMain + "</loc>");
                info.AppendLine("<data>");
                info.AppendLine("<display>");
                info.AppendLine("<pc_url_pattern>http://" + doMain + "/news/(\\d+).html</pc_url_pattern>");
                info.AppendLine("<url_pattern>http://" + doMain + "/" + mobileVersion + "/new_article.aspx?id=${1}</url_pattern>");
                // The samples fill in the patterns above with id 1, showing one concrete
                // desktop-to-mobile mapping.
                info.AppendLine("<pc_sample>http://" + doMain + "/news/1.html</pc_sample>");
                info.AppendLine("<wap_sample>http://" + doMain + "/" + mobileVersion + "/new_article.aspx?id=1</wap_sample>");
                info.AppendLine("<version>7</version>");
                info.AppendLine("</display>");
                info.AppendLine("</data>");
                info.AppendLine("</url>");
                info.AppendLine("<url>");
                info.AppendLine("<loc>http://" + doMain + "</loc>");
                info.AppendLine("<data>");
                info.AppendLine("<display>");
                info.AppendLine("<pc_url_pattern>http://" + doMain + "/supply/(\\d+).html</pc_url_pattern>");
                info.AppendLine("<url_pattern>http://" + doMain + "/" + mobileVersion + "/pro_article.aspx?id=${1}</url_pattern>");
                info.AppendLine("<pc_sample>http://" + doMain + "/supply/1.html</pc_sample>");
                info.AppendLine("<wap_sample>http://" + doMain + "/" + mobileVersion + "/pro_article.aspx?id=1</wap_sample>");
                info.AppendLine("<version >7</version>");
                info.AppendLine("</display>");
                info.AppendLine("</data>");
                info.AppendLine("</url>");
                info.AppendLine("<url>");
                info.AppendLine("<loc>http://" + doMain + "</loc>");
                info.AppendLine("<data>");
                info.AppendLine("<display>");
                info.AppendLine("<pc_url_pattern>http://" + doMain + "/about/about(\\d+).html</pc_url_pattern>");
                info.AppendLine("<url_pattern>http://" + doMain + "/" + mobileVersion + "/about.aspx?id=${1}</url_pattern>");
                info.AppendLine("<pc_sample>http://" + doMain + "/about/about1.html</pc_sample>");
                info.AppendLine("<wap_sample>http://" + doMain + "/" + mobileVersion + "/about.aspx?id=1</wap_sample>");
                info.AppendLine("<version>7</version>");
                info.AppendLine("</display>");
                info.AppendLine("</data>");
                info.AppendLine("</url>");
                info.AppendLine("</urlset>");

                // Same write sequence as the Shenma file; creates or overwrites sougou_sitemap.xml
                // under the application path.
                objFile = new System.IO.FileStream(HttpContext.Current.Request.PhysicalApplicationPath + "/" + fileName, System.IO.FileMode.Create);
                System.IO.StreamWriter sw = new System.IO.StreamWriter(objFile);
                sw.Write(info.ToString() + Environment.NewLine);
                sw.Flush();
                sw.Close();
                objFile.Close();
            }
        }


        /// <summary>
        /// 生成百度搜索Xml
        /// </summary>
        static void CreateBaiduXml(string doMain, string mobileVersion)
        {
            // Baidu format: each entry also carries lastmod, changefreq and priority. The same
            // mobile URL is given as both xhtml_url_pattern and wml_url_pattern.
            string fileName = "baidu_sitemap.xml";
            System.IO.FileStream objFile = null;
            if (System.IO.File.Exists("/" + fileName))
            {
            }
            else
            {
                System.Text.StringBuilder info = new System.Text.StringBuilder();
                info.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                info.AppendLine("<urlset>");
                info.AppendLine("<url>");
                info.AppendLine("<loc>http://" + doMain + "</loc>");
                // lastmod is the day before the server's local date, in yyyy-MM-dd form. It is
                // computed separately for each entry, so a run that crosses midnight can give the
                // entries different dates.
                info.AppendLine("<lastmod>" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + "</lastmod>");
                // changefreq "always" and priority 1.0 are fixed for every entry.
                info.AppendLine("<changefreq>always</changefreq>");
                info.AppendLine("<priority>1.0</priority>");
                info.AppendLine("<data>");
                info.AppendLine("<display>");
                info.AppendLine("<pc_url_pattern>http://" + doMain + "/news/(\\d+).html</pc_url_pattern>");
                info.AppendLine("<xhtml_url_pattern>http://" + doMain + "/" + mobileVersion + "/new_article.aspx?id=${1}</xhtml_url_pattern>");
                info.AppendLine("<wml_url_pattern>http://" + doMain + "/" + mobileVersion + "/new_article.aspx?id=${1}</wml_url_pattern>");
                info.AppendLine("</display>");
                info.AppendLine("</data>");
                info.AppendLine("</url>");
                info.AppendLine("<url>");
                info.AppendLine("<loc>http://" + doMain + "</loc>");
                info.AppendLine("<lastmod>" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + "</lastmod>");
                info.AppendLine("<changefreq>always</changefreq>");
                info.AppendLine("<priority>1.0</priority>");
                info.AppendLine("<data>");
                info.AppendLine("<display>");
                info.AppendLine("<pc_url_pattern>http://" + doMain + "/supply/(\\d+).html</pc_url_pattern>");
                info.AppendLine("<xhtml_url_pattern>http://" + doMain + "/" + mobileVersion + "/pro_article.aspx?id=${1}</xhtml_url_pattern>");
                info.AppendLine("<wml_url_pattern>http://" + doMain + "/" + mobileVersion + "/pro_article.aspx?id=${1}</wml_url_pattern>");
                info.AppendLine("</display>");
                info.AppendLine("</data>");
                info.AppendLine("</url>");
                info.AppendLine("<url>");
                info.AppendLine("<loc>http://" + doMain + "</loc>");
                info.AppendLine("<lastmod>" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + "</lastmod>");
                info.AppendLine("<changefreq>always</changefreq>");
                info.AppendLine("<priority>1.0</priority>");
                info.AppendLine("<data>");
                info.AppendLine("<display>");
                info.AppendLine("<pc_url_pattern>http://" + doMain + "/about/about(\\d+).html</pc_url_pattern>");
                info.AppendLine("<xhtml_url_pattern>http://" + doMain + "/" + mobileVersion + "/about.aspx?id=${1}</xhtml_url_pattern>");
                info.AppendLine("<wml_url_pattern>http://" + doMain + "/" + mobileVersion + "/about.aspx?id=${1}</wml_url_pattern>");
                info.AppendLine("</display>");
                info.AppendLine("</data>");
                info.AppendLine("</url>");
                info.AppendLine("</urlset>");


                // Same write sequence as the other two writers; creates or overwrites
                // baidu_sitemap.xml.
                objFile = new System.IO.FileStream(HttpContext.Current.Request.PhysicalApplicationPath + "/" + fileName, System.IO.FileMode.Create);
                System.IO.StreamWriter sw = new System.IO.StreamWriter(objFile);
                sw.Write(info.ToString() + Environment.NewLine);
                sw.Flush();
                sw.Close();
                objFile.Close();
            }
        }

    }
}
