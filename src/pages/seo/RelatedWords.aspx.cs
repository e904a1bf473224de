/*
 * Lets an admin edit two related words for each of the three main keywords and three city hot
 * words, all stored in the SeoInfo.xml beside this page. The page also fetches related searches
 * for each keyword from a web search results page. Page_Load fills the inputs from the company
 * cache and the file, and RworldSave writes them back. On an existing file, RworldSave replaces
 * only the RelationWords and CityWords elements, so the TitleRules that the Title page keeps in
 * the same file survive. BaiduSearch, BaiduSearch1 and BaiduSearch2 differ only in which keyname
 * column they pass to getBaidu_html, which scrapes the result page into a one-column table.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Net;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using AjaxPro;

namespace nest.admin.pages.seo
{
    /// <summary>
    /// RelatedWords 的摘要说明
    /// </summary>
    public partial class RelatedWords : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration sits before the IsPostBack check, so every rendering of the page can
            // call the three AjaxMethod search methods and use the PAGEENUM values from script.
            Utility.RegisterTypeForAjax(typeof(RelatedWords));
            Utility.RegisterEnumForAjax(typeof(PAGEENUM));
            if (!IsPostBack)
            {
                // The labels show keyname1 to keyname3 of the first cached Company row; with a
                // null or empty cache they keep their markup text.
                if (CDataCache.Company != null && CDataCache.Company.Rows.Count > 0)
                {
                    word1.InnerText = CDataCache.Company.Rows[0]["keyname1"].ToString();
                    word2.InnerText = CDataCache.Company.Rows[0]["keyname2"].ToString();
                    word3.InnerText = CDataCache.Company.Rows[0]["keyname3"].ToString();
                }
                // MapPath with a bare file name resolves against this page's folder, so this is
                // the same SeoInfo.xml that the Title page reads and writes.
                if (File.Exists(Server.MapPath("SeoInfo.xml")))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    // Fields are filled in order, and any missing node throws into the empty
                    // catch. Inputs filled before the failure keep their file values, and later
                    // ones stay empty. A file created by the Title page holds empty RelationWord
                    // elements, which load as empty strings.
                    try
                    {
                        //加载Xml文件
                        xmldoc.Load(Server.MapPath("SeoInfo.xml"));

                        //区域词1
                        XmlNodeList nodelist = xmldoc.SelectSingleNode("SeoInfo/RelationWords/MainWord1").ChildNodes;//遍历位置节点
                        // Item returns null when MainWord1 has fewer than two children; the
                        // InnerText call then throws and loading stops here.
                        rword1.Value = nodelist.Item(0).InnerText.ToString();
                        rword2.Value = nodelist.Item(1).InnerText.ToString();

                        //区域词2
                        XmlNodeList nodelist2 = xmldoc.SelectSingleNode("SeoInfo/RelationWords/MainWord2").ChildNodes;//遍历位置节点
                        rword3.Value = nodelist2.Item(0).InnerText.ToString();
                        rword4.Value = nodelist2.Item(1).InnerText.ToString();

                        //区域词3
                        XmlNodeList nodelist3 = xmldoc.SelectSingleNode("SeoInfo/RelationWords/MainWord3").ChildNodes;//遍历位置节点
                        rword5.Value = nodelist3.Item(0).InnerText.ToString();
                        rword6.Value = nodelist3.Item(1).InnerText.ToString();

                        // Hot words sit directly under CityWords as one named element each, not as
                        // a list of RelationWord children.
                        zword1.Value = xmldoc.SelectSingleNode("SeoInfo/CityWords/HotWord1").InnerText;
                        zword2.Value = xmldoc.SelectSingleNode("SeoInfo/CityWords/HotWord2").InnerText;
                        zword3.Value = xmldoc.SelectSingleNode("SeoInfo/CityWords/HotWord3").InnerText;
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 保存相关词
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RworldSave(object sender, EventArgs e)
        {
            // The HttpRequest indexer looks in the query string before the posted form, then
            // cookies and server variables, so a same-named query value would win over the posted
            // input.
            string rword_1 = Request["rword1"];
            string rword_2 = Request["rword2"];            
            string rword_3 = Request["rword3"];
            string rword_4 = Request["rword4"];
            string rword_5 = Request["rword5"];
            string rword_6 = Request["rword6"];

            string zword_1 = Request["zword1"];
            string zword_2 = Request["zword2"];
            string zword_3 = Request["zword3"];


            // All six related words are required; the three city hot words are not checked and may
            // be empty.
            if (string.IsNullOrEmpty(rword_1) || string.IsNullOrEmpty(rword_2) || string.IsNullOrEmpty(rword_3) || string.IsNullOrEmpty(rword_4) || string.IsNullOrEmpty(rword_5) || string.IsNullOrEmpty(rword_6))
            {
                this.AlertMsg("请输入完整！");
            }
            else
            {
                // This string is used only when the file does not exist yet.
                // SecurityElement.Escape turns characters such as < and & into entities, so the
                // LoadXml call below can parse it; for example, a word A&B is written as A&amp;B.
                string xml = string.Empty;
                xml = "<?xml version='1.0' encoding='utf-8'?>";
                xml += "<SeoInfo><RelationWords><MainWord1>";
                xml += "<RelationWord>";
                xml += System.Security.SecurityElement.Escape(rword_1) + "</RelationWord>";
                xml += "<RelationWord>";
                xml += System.Security.SecurityElement.Escape(rword_2) + "</RelationWord>";
                xml += "</MainWord1><MainWord2><RelationWord>";
                xml += System.Security.SecurityElement.Escape(rword_3) + "</RelationWord>";
                xml += "<RelationWord>";
                xml += System.Security.SecurityElement.Escape(rword_4) + "</RelationWord>";
                xml += "</MainWord2><MainWord3><RelationWord>";
                xml += System.Security.SecurityElement.Escape(rword_5) + "</RelationWord>";
                xml += "<RelationWord>";
                xml += System.Security.SecurityElement.Escape(rword_6) + "</RelationWord></MainWord3>";
                xml += "</RelationWords><CityWords><HotWord1>" + System.Security.SecurityElement.Escape(zword_1) + "</HotWord1><HotWord2>" + System.Security.SecurityElement.Escape(zword_2) + "</HotWord2><HotWord3>" + System.Security.SecurityElement.Escape(zword_3) + "</HotWord3></CityWords></SeoInfo>";

                try
                {
                    //如果文件不存在创建新文件
                    if (!File.Exists(Server.MapPath("SeoInfo.xml")))
                    {
                        XmlDocument doc = new XmlDocument();
                        // A file created here has no TitleRules element, so until the Title page
                        // saves, its loader stops at IndexRule and leaves the rule inputs empty.
                        doc.LoadXml(xml);
                        doc.Save(Server.MapPath("SeoInfo.xml"));
                        this.AlertMsg("保存成功！", "window.location.href=window.location.href;");
                    }
                    else
                    {
                        //如果文件已经存在修改属性值
                        XmlDocument doc = new XmlDocument();
                        // Other children of the SeoInfo root, such as TitleRules, are left in
                        // place; only the two sections this page owns are rebuilt.
                        doc.Load(Server.MapPath("SeoInfo.xml"));
                        // If the file has no SeoInfo root, root is null and the loop below throws,
                        // which the catch reports as a failed save.
                        XmlNode root = doc.SelectSingleNode("SeoInfo");

                        // Removing a node changes ChildNodes while it is being enumerated, so each
                        // loop breaks right after its single removal; only the first RelationWords
                        // element is taken out.
                        foreach (XmlNode xn in root.ChildNodes)
                        {
                            if (xn.Name.Equals("RelationWords"))
                            {
                                root.RemoveChild(xn);
                                break;
                            }
                        }

                        // A second loop is needed because one enumeration can remove only one node
                        // before breaking.
                        foreach (XmlNode xn in root.ChildNodes)
                        {
                            if (xn.Name.Equals("CityWords"))
                            {
                                root.RemoveChild(xn);
                                break;
                            }
                        }
                        
                        //创建子节点
                        XmlElement RelationWords = doc.CreateElement("RelationWords");

                        //创建子节点
                        XmlElement m1 = doc.CreateElement("MainWord1");
                        //创建孙节点
                        XmlElement mm1 = doc.CreateElement("RelationWord");
                        // Setting InnerText escapes markup characters when the document is saved,
                        // so this branch uses the raw request values without
                        // SecurityElement.Escape.
                        mm1.InnerText = rword_1;
                        m1.AppendChild(mm1);

                        XmlElement mm2 = doc.CreateElement("RelationWord");
                        mm2.InnerText = rword_2;
                        m1.AppendChild(mm2);

                        RelationWords.AppendChild(m1);


                        //创建子节点
                        XmlElement m2 = doc.CreateElement("MainWord2");

                        //创建孙节点
                        XmlElement mm3 = doc.CreateElement("RelationWord");
                        mm3.InnerText = rword_3;
                        m2.AppendChild(mm3);

                        XmlElement mm4 = doc.CreateElement("RelationWord");
                        mm4.InnerText = rword_4;
                        m2.AppendChild(mm4);

                        RelationWords.AppendChild(m2);

                        //创建子节点
                        XmlElement m3 = doc.CreateElement("MainWord3");
                        //创建孙节点
                        XmlElement mm5 = doc.CreateElement("RelationWord");
                        mm5.InnerText = rword_5;
                        m3.AppendChild(mm5);

                        XmlElement mm6 = doc.CreateElement("RelationWord");
                        mm6.InnerText = rword_6;
                        m3.AppendChild(mm6);

                        RelationWords.AppendChild(m3);

                        // The rebuilt sections are appended after the remaining children, so after
                        // a save RelationWords and CityWords follow TitleRules. Both loaders find
                        // nodes by XPath path, so this order does not affect reading.
                        root.AppendChild(RelationWords);//增加节点保存

                        XmlElement CityWords = doc.CreateElement("CityWords");

                        XmlElement h1 = doc.CreateElement("HotWord1");
                        h1.InnerText = zword_1;
                        CityWords.AppendChild(h1);

                        XmlElement h2 = doc.CreateElement("HotWord2");
                        h2.InnerText = zword_2;
                        CityWords.AppendChild(h2);

                        XmlElement h3 = doc.CreateElement("HotWord3");
                        h3.InnerText = zword_3;
                        CityWords.AppendChild(h3); 

                        root.AppendChild(CityWords);//增加节点保存

                        // The whole document is rewritten to the same file. A failure anywhere in
                        // the try, loading included, gives the failure alert, and both alerts pass
                        // a script that reassigns window.location.href.
                        doc.Save(Server.MapPath("SeoInfo.xml"));
                        this.AlertMsg("保存成功！", "window.location.href=window.location.href;");
                    }
                }
                catch (Exception ex)
                {
                    this.AlertMsg("保存失败！", "window.location.href=window.location.href;");
                }
            }
        }


        /// <summary>
        /// 关键词搜索
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public DataTable BaiduSearch()
        {
            // The returned table always has one column named Search, holding one related search
            // phrase per row.
            DataTable ds = new DataTable();
            try
            {
                using (WebClient MyWebClient = new WebClient())
                {
                    // Reading the cached Company row is the step here that can throw, because
                    // getBaidu_html catches its own errors and returns an empty table. The 未搜索到!
                    // row therefore appears when the cache is null or empty, while a failed
                    // request yields zero rows.
                    string key = CDataCache.Company.Rows[0]["keyname1"].ToString();
                    // The keyword is inserted as the wd parameter; every other query parameter is
                    // a fixed string.
                    ds = getBaidu_html("https://www.baidu.com/s?ie=utf-8&f=3&rsv_bp=0&rsv_idx=1&tn=baidu&wd=" + key + "&rsv_pq=ad3e3f5e0000f1e9&rsv_t=00a7HVWKUJg8wftDg65gmvxrdxv4IfxRl%2Frh%2B8LNtAVJ4%2FeNqNbj5hF%2BXkQ&rsv_enter=1&rsv_sug3=6&rsv_sug1=7&rsv_sug2=1&prefixsug=wowo&rsp=0&inputT=8318&rsv_sug4=9544", "utf-8");
                    return ds;
                }
            }
            catch
            {
                ds.Columns.Add("Search");
                ds.Rows.Add(new object[] { "未搜索到!" });
                return ds;
            }
        }

        /// <summary>
        /// 关键词搜索
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public DataTable BaiduSearch1()
        {
            DataTable ds = new DataTable();
            try
            {
                using (WebClient MyWebClient = new WebClient())
                {
                    // Same flow as BaiduSearch, using keyname2 of the first cached Company row.
                    string key = CDataCache.Company.Rows[0]["keyname2"].ToString();
                    ds = getBaidu_html("https://www.baidu.com/s?ie=utf-8&f=3&rsv_bp=0&rsv_idx=1&tn=baidu&wd=" + key + "&rsv_pq=ad3e3f5e0000f1e9&rsv_t=00a7HVWKUJg8wftDg65gmvxrdxv4IfxRl%2Frh%2B8LNtAVJ4%2FeNqNbj5hF%2BXkQ&rsv_enter=1&rsv_sug3=6&rsv_sug1=7&rsv_sug2=1&prefixsug=wowo&rsp=0&inputT=8318&rsv_sug4=9544", "utf-8");
                    return ds;
                }
            }
            catch
            {
                ds.Columns.Add("Search");
                ds.Rows.Add(new object[] { "未搜索到!" });
                return ds;
            }
        }

        /// <summary>
        /// 关键词搜索
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public DataTable BaiduSearch2()
        {
            DataTable ds = new DataTable();
            try
            {
                using (WebClient MyWebClient = new WebClient())
                {
                    // Same flow as BaiduSearch, using keyname3 of the first cached Company row.
                    string key = CDataCache.Company.Rows[0]["keyname3"].ToString();
                    ds = getBaidu_html("https://www.baidu.com/s?ie=utf-8&f=3&rsv_bp=0&rsv_idx=1&tn=baidu&wd=" + key + "&rsv_pq=ad3e3f5e0000f1e9&rsv_t=00a7HVWKUJg8wftDg65gmvxrdxv4IfxRl%2Frh%2B8LNtAVJ4%2FeNqNbj5hF%2BXkQ&rsv_enter=1&rsv_sug3=6&rsv_sug1=7&rsv_sug2=1&prefixsug=wowo&rsp=0&inputT=8318&rsv_sug4=9544", "utf-8");
                    return ds;
                }
            }
            catch
            {
                ds.Columns.Add("Search");
                ds.Rows.Add(new object[] { "未搜索到!" });
                return ds;
            }
        }

        /// <summary>
        /// 爬取1
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="encode"></param>
        /// <returns></returns>
        public static DataTable getBaidu_html(string strUrl, string encode)
        {
            // The Search column is added before any network work, so every return path, failures
            // included, gives a table with that column and possibly no rows.
            DataTable dt = new DataTable();
            dt.Columns.Add("Search");
            string _webhtml = "";
            CookieContainer cookies = new CookieContainer();
            try
            {
                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(strUrl);
                webrequest.Method = "GET";
                // DefaultConnectionLimit is a process-wide ServicePointManager setting, so this
                // assignment also applies to service points created afterwards for any outgoing
                // request in the application.
                ServicePointManager.DefaultConnectionLimit = 512;
                webrequest.ServicePoint.Expect100Continue = false;
                webrequest.ServicePoint.UseNagleAlgorithm = false;
                webrequest.AllowWriteStreamBuffering = false;
                webrequest.ServicePoint.ConnectionLimit = int.MaxValue;
                webrequest.Accept = "*/*";
                webrequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT6.1)";
                webrequest.Headers["Accept-Language"] = "zh-cn";
                // Timeout is in milliseconds; a response not received within 5 seconds throws, and
                // the table comes back empty.
                webrequest.Timeout = 5000;
                webrequest.CookieContainer = cookies;
                // GetResponse throws a WebException for error statuses such as 404 or 500, and the
                // outer catch turns that into an empty table.
                using (HttpWebResponse webreponse = (HttpWebResponse)webrequest.GetResponse())
                {
                    // ContentLength is -1 when the server sends no length, as with chunked
                    // responses, and -1 passes this test. A declared length of 0x100000 or more
                    // leaves _webhtml empty, so no rows are added.
                    if (webreponse.StatusCode == HttpStatusCode.OK && webreponse.ContentLength < 0x100000)
                    {
                        using (StreamReader sr = new StreamReader(webreponse.GetResponseStream(), Encoding.GetEncoding(encode)))
                        {
                            _webhtml = sr.ReadToEnd();
                            cookies.Add(webreponse.Cookies);
                        }
                    }
                    webreponse.Close();
                }

                MatchCollection mc;
                string txtzxx_2014 = string.Empty;
                string pattern = @"<div id=""rs"">(.*?)</div>";  //正则:获取<div id="rs">和</div>之间的值
                // No RegexOptions.Singleline is given, so '.' does not cross line breaks. Both
                // this removal and the rs match find only divs whose content sits on one line.
                _webhtml = Regex.Replace(_webhtml, @"<div class=""tt"">(.*?)</div>", ""); //先排除第一个  <div class="tt">关键词</div>，因为里头也有<a>..</a>
                Regex r = new Regex(pattern);
                mc = r.Matches(_webhtml);
                // Exactly one rs block is required; zero or several matches leave the table empty.
                if (mc.Count == 1)
                {
                    // The non-greedy pattern ends at the first </div> after the opening tag, so
                    // only links before the first closing div inside the block are collected.
                    txtzxx_2014 = mc[0].Value;
                    string pattern1 = @"<a href=(.*?)>(.*?)</a>";
                    Regex r1 = new Regex(pattern1);
                    MatchCollection mc1 = r1.Matches(txtzxx_2014);
                    for (int j = 0; j < mc1.Count; j++)
                    {
                        // Each link's markup is reduced to its text by deleting every tag; for
                        // example, <a href="/s?wd=x">red <em>tea</em></a> becomes the row "red
                        // tea".
                        dt.Rows.Add(new object[] { Regex.Replace(mc1[j].Value, "<(.*?)>", "") });
                    }
                }
            }
            catch
            {
                _webhtml = null;
            }
            return dt;
        }

    }
}
