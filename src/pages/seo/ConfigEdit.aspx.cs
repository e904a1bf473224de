/*
 * Lets an admin view and change site settings kept in Web.config and in a small flag file,
 * ProPathEdit.txt. On the first request, Page_Load reads the flag file to choose the product
 * display mode. It then reads the globalization fileEncoding to choose gb2312 or UTF-8, and copies
 * thirteen appSettings values into the input boxes. RworldSave reads the same fields back from the
 * posted form by control name and rewrites the flag file straight away. Only if all thirteen text
 * fields are non-empty does it write the three globalization encodings and the appSettings values,
 * then save Web.config. The control ids, the Request keys and the appSettings keys must stay in
 * step across both methods.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Xml;

namespace nest.admin.pages.seo
{
    public class ConfigEdit : BasePage
    {
        protected HtmlForm form1;
        protected HtmlInputText index1;
        protected HtmlInputText supply1;
        protected HtmlInputText news1;
        protected HtmlInputText contact1;
        protected HtmlInputText download1;
        protected HtmlInputText sitemap1;
        protected HtmlInputText rss1;
        protected HtmlInputText previouspage1;
        protected HtmlInputText nextpage1;
        protected HtmlInputText previnfo1;
        protected HtmlInputText nextinfo1;
        protected HtmlInputText details;
        protected HtmlInputText description1;
        /// <summary>
        /// "0" means directory display and "-1" means static display; these are stored in
        /// ProPathEdit.txt as "1" or as an empty file.
        /// </summary>
        protected HtmlSelect propath;
        /// <summary>
        /// "-1" stands for gb2312 and "0" for UTF-8; the chosen value becomes the three
        /// globalization encoding attributes on save.
        /// </summary>
        protected HtmlSelect languagetype;
        protected HtmlAnchor A1;
        protected HtmlInputButton btnSave;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Filling only on the first request keeps a postback from replacing the values the
            // user just typed with the stored ones.
            if (!IsPostBack)
            {
                if (File.Exists(HttpContext.Current.Server.MapPath("~/Web.config")))
                {
                    XmlDocument doc = new XmlDocument();
                    try
                    {
                        string str = string.Empty;
                        //读取文本中保存的产品显示样式 0目录 -1静态
                        if (File.Exists(Server.MapPath("/") + "/pages/seo/ProPathEdit.txt"))
                        {
                            // Only content that is exactly "1" selects directory mode. The text is
                            // not trimmed, so "1" followed by a newline, or an empty file, gives
                            // "-1".
                            using (StreamReader streamReader = new StreamReader(Server.MapPath("/") + "/pages/seo/ProPathEdit.txt", System.Text.Encoding.GetEncoding("GB2312")))
                            {
                                str = streamReader.ReadToEnd();
                                if (str == "1")
                                {
                                    propath.Value = "0";
                                }
                                else
                                {
                                    propath.Value = "-1";
                                }
                            }
                        }
                        else
                        {
                            propath.Value = "-1";
                        }

                        //加载编码设置
                        doc.Load(HttpContext.Current.Server.MapPath("~/Web.config"));
                        // The comparison is exact and case-sensitive: "gb2312" gives "-1", while
                        // "GB2312" or "UTF-8" gives "0". If the node or attribute is missing, a
                        // NullReferenceException is thrown and handled by the catch below.
                        if (((XmlElement)doc.SelectSingleNode("//globalization")).Attributes["fileEncoding"].InnerText.ToString() == "gb2312")
                        {
                            //gb2312
                            languagetype.Value = "-1";
                        }
                        else
                        {
                            //utf-8
                            languagetype.Value = "0";
                        }
                        //读取页面名称配置
                        XmlNode node = doc.SelectSingleNode("//appSettings");
                        // An XPath that starts with // searches the whole document, not only under
                        // appSettings, so the first matching add element anywhere in Web.config is
                        // used.
                        index1.Value = ((XmlElement)node.SelectSingleNode("//add[@key='index']")).Attributes["value"].InnerText.ToString();
                        supply1.Value = ((XmlElement)node.SelectSingleNode("//add[@key='supply']")).Attributes["value"].InnerText.ToString();
                        news1.Value = ((XmlElement)node.SelectSingleNode("//add[@key='news']")).Attributes["value"].InnerText.ToString();
                        contact1.Value = ((XmlElement)node.SelectSingleNode("//add[@key='contact']")).Attributes["value"].InnerText.ToString();
                        download1.Value = ((XmlElement)node.SelectSingleNode("//add[@key='download']")).Attributes["value"].InnerText.ToString();
                        sitemap1.Value = ((XmlElement)node.SelectSingleNode("//add[@key='sitemap']")).Attributes["value"].InnerText.ToString();
                        rss1.Value = ((XmlElement)node.SelectSingleNode("//add[@key='rss']")).Attributes["value"].InnerText.ToString();
                        previouspage1.Value = ((XmlElement)node.SelectSingleNode("//add[@key='previouspage']")).Attributes["value"].InnerText.ToString();
                        nextpage1.Value = ((XmlElement)node.SelectSingleNode("//add[@key='nextpage']")).Attributes["value"].InnerText.ToString();
                        previnfo1.Value = ((XmlElement)node.SelectSingleNode("//add[@key='previnfo']")).Attributes["value"].InnerText.ToString();
                        nextinfo1.Value = ((XmlElement)node.SelectSingleNode("//add[@key='nextinfo']")).Attributes["value"].InnerText.ToString();
                        // The details box is bound to the newsnavigation key, not to a key named
                        // details.
                        details.Value = ((XmlElement)node.SelectSingleNode("//add[@key='newsnavigation']")).Attributes["value"].InnerText.ToString();
                        description1.Value = ((XmlElement)node.SelectSingleNode("//add[@key='description']")).Attributes["value"].InnerText.ToString();
                    }
                    catch
                    {
                        // One alert covers every load failure; boxes filled before the failing
                        // lookup keep their values.
                        AlertMsg("加载失败！");
                    }
                }
            }
        }

        /// <summary>
        /// Request[name] looks in the query string, form, cookies and server variables, so the
        /// names here must match the control ids that are posted.
        /// </summary>
        public void RworldSave(object sender, EventArgs e)
        {
            //获取页面控件
            string fpage = Request["index1"];
            string spage = Request["supply1"];
            string npage = Request["news1"];
            string cpage = Request["contact1"];
            string dpage = Request["download1"];
            string mpage = Request["sitemap1"];
            string rsspage = Request["rss1"];
            string ppage = Request["previouspage1"];
            string xpage = Request["nextpage1"];
            string previnfopage = Request["previnfo1"];
            string nextinfopage = Request["nextinfo1"];
            string dpages = Request["details"];
            string description = Request["description1"];
            string font = Request["languagetype"];
            // The default is gb2312, and only an exact "0" switches to UTF-8. Because Page_Load
            // tests for lower-case "gb2312", a saved "UTF-8" reads back as "0" and a saved
            // "gb2312" reads back as "-1".
            string encoding = "gb2312";
            if (Request["languagetype"] == "0")
            {
                encoding = "UTF-8";
            }
            //显示模式保存到txt文件中 0目录显示 -1静态显示 1/0  
            if (Request["propath"] == "0")
            {
                // With append set to false, StreamWriter overwrites any earlier content, so the
                // file ends up holding exactly "1".
                if (File.Exists(Server.MapPath("/") + "/pages/seo/ProPathEdit.txt"))
                {
                    using (StreamWriter sw = new StreamWriter(Server.MapPath("/") + "/pages/seo/ProPathEdit.txt", false, System.Text.Encoding.GetEncoding("GB2312")))
                    {
                        sw.Write("1");
                    }
                }
                else
                {
                    // CreateText creates the empty file and the writer is closed at once; the
                    // GB2312 writer below then fills in "1".
                    StreamWriter writer = File.CreateText(Server.MapPath("/") + "/pages/seo/ProPathEdit.txt");
                    writer.Close();
                    using (StreamWriter sw = new StreamWriter(Server.MapPath("/") + "/pages/seo/ProPathEdit.txt", false, System.Text.Encoding.GetEncoding("GB2312")))
                    {
                        sw.Write("1");
                    }
                }
            }
            else
            {
                //静态显示: 清空文件中的目录标记
                StreamWriter writer = File.CreateText(Server.MapPath("/") + "/pages/seo/ProPathEdit.txt");
                // CreateText truncates an existing file to zero length, and Page_Load reads an
                // empty file as static mode "-1".
                writer.Close();
            }

            //将数据保存到XML文件中
            XmlDocument doc = new XmlDocument();
            // The flag file above is written before this check, so the display mode is saved even
            // when the check below rejects the form.
            try
            {
                // rss, details and description are checked together with the page names, so every
                // one of the thirteen values is required. A value of only spaces still passes.
                if (string.IsNullOrEmpty(fpage) || string.IsNullOrEmpty(spage) || string.IsNullOrEmpty(npage) ||
                    string.IsNullOrEmpty(cpage) || string.IsNullOrEmpty(dpage) || string.IsNullOrEmpty(mpage) ||
                    string.IsNullOrEmpty(ppage) || string.IsNullOrEmpty(xpage) || string.IsNullOrEmpty(previnfopage) ||
                    string.IsNullOrEmpty(nextinfopage) || string.IsNullOrEmpty(description) || string.IsNullOrEmpty(rsspage) ||
                    string.IsNullOrEmpty(dpages))
                {
                    AlertMsg("请输入完整！");
                }
                else
                {
                    ///加载编码保存
                    doc.Load(HttpContext.Current.Server.MapPath("~/Web.config"));
                    ((XmlElement)doc.SelectSingleNode("//globalization")).SetAttribute("fileEncoding", encoding);
                    ((XmlElement)doc.SelectSingleNode("//globalization")).SetAttribute("requestEncoding", encoding);
                    ((XmlElement)doc.SelectSingleNode("//globalization")).SetAttribute("responseEncoding", encoding);

                    // The same document-wide // search applies here: each SetAttribute changes the
                    // first matching add element, and a missing key throws and is reported as a
                    // save failure.
                    XmlNode node = doc.SelectSingleNode("//appSettings");
                    ((XmlElement)node.SelectSingleNode("//add[@key='index']")).SetAttribute("value", fpage);
                    ((XmlElement)node.SelectSingleNode("//add[@key='supply']")).SetAttribute("value", spage);
                    ((XmlElement)node.SelectSingleNode("//add[@key='news']")).SetAttribute("value", npage);
                    ((XmlElement)node.SelectSingleNode("//add[@key='contact']")).SetAttribute("value", cpage);
                    ((XmlElement)node.SelectSingleNode("//add[@key='download']")).SetAttribute("value", dpage);
                    ((XmlElement)node.SelectSingleNode("//add[@key='sitemap']")).SetAttribute("value", mpage);
                    ((XmlElement)node.SelectSingleNode("//add[@key='rss']")).SetAttribute("value", rsspage);
                    ((XmlElement)node.SelectSingleNode("//add[@key='previouspage']")).SetAttribute("value", ppage);
                    ((XmlElement)node.SelectSingleNode("//add[@key='nextpage']")).SetAttribute("value", xpage);
                    ((XmlElement)node.SelectSingleNode("//add[@key='previnfo']")).SetAttribute("value", previnfopage);
                    ((XmlElement)node.SelectSingleNode("//add[@key='nextinfo']")).SetAttribute("value", nextinfopage);
                    ((XmlElement)node.SelectSingleNode("//add[@key='newsnavigation']")).SetAttribute("value", dpages);
                    ((XmlElement)node.SelectSingleNode("//add[@key='description']")).SetAttribute("value", description);
                    // ASP.NET normally restarts the application when Web.config changes, so
                    // session and cache data from before the save are lost.
                    doc.Save(HttpContext.Current.Server.MapPath("~/Web.config"));
                    // The script reloads the page with a plain GET, so Page_Load runs its
                    // first-request branch and shows the values just saved.
                    AlertMsg("保存成功！", "window.location.href=window.location.href;");
                }
            }
            catch (Exception)
            {
                // This covers a load error, a missing node (NullReferenceException) and a failed
                // write; in every case Web.config stays as it was on disk unless Save itself
                // partly wrote it.
                AlertMsg("保存失败！");
            }
        }
    }
}
