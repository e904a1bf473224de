/*
 * Tests the SEO admin pages, the mobile verify-file uploads, the custom area data and the language
 * sub-domain routing by posting forms or calling handlers. It then reads back the files they
 * write, such as SeoInfo.xml, Web.config, text flags under pages/seo and sitemaps. Most tests run
 * inside a SiteFiles scope opened before the client. The Web.config test also copies the file to a
 * temp path and restores it in finally. Because changing Web.config restarts the application, that
 * test and its cleanup wait in Restarted until a login works again before going on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Xml;
using Newtonsoft.Json.Linq;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>The SEO settings, template, mobile SEO and area pages, and the language sub-domains.</summary>
    [Collection("site files")]
    public class SeoPagesTests
    {
        /// <summary>
        /// The site's source folder, whose files the pages read and write.
        /// </summary>
        private static readonly string Src = Site.Src;
        private static readonly string SeoInfo = Path.Combine(Src, "pages", "seo", "SeoInfo.xml");

        /// <summary>
        /// Loads the file fresh on each call, so every assertion sees what is on disk after the
        /// latest postback.
        /// </summary>
        private static XmlDocument Xml(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }

        [Fact]
        public void TitleRulesAreSavedToSeoInfo()
        {
            using (SiteFiles files = new SiteFiles())
            using (HttpClient admin = Site.LoggedIn())
            {
                // The supply rule is empty, so the page alerts. The IndexRule read afterwards is
                // still empty, which shows nothing was written.
                string page = Site.Postback(admin, "/pages/seo/Title.aspx", new { index = "{mainword1}", supply = "", news = "资讯", btnSave = "保存" });
                Assert.Contains("alert('请输入完整！')", page);
                Assert.Equal("", Xml(SeoInfo).SelectSingleNode("SeoInfo/TitleRules/IndexRule").InnerText);
                Assert.Contains("保存成功", Site.Postback(admin, "/pages/seo/Title.aspx", new { index = "{mainword1}-{companyname}", supply = "{name}", news = "资讯", cityindex = "{city}", btnSave = "保存" }));
                XmlDocument doc = Xml(SeoInfo);
                Assert.Equal("{mainword1}-{companyname}", doc.SelectSingleNode("SeoInfo/TitleRules/IndexRule").InnerText);
                Assert.Equal("{city}", doc.SelectSingleNode("SeoInfo/TitleRules/CityindexRule").InnerText);
                // A second save overwrites the earlier rule values.
                Site.Postback(admin, "/pages/seo/Title.aspx", new { index = "首页规则", supply = "{name}", news = "资讯", cityindex = "城市", btnSave = "保存" });
                Assert.Equal("城市", Xml(SeoInfo).SelectSingleNode("SeoInfo/TitleRules/CityindexRule").InnerText);
                Assert.Contains("value=\"首页规则\"", admin.GetStringAsync("/pages/seo/Title.aspx").Result);
                // With SeoInfo.xml deleted, a save must still succeed and create the file.
                File.Delete(SeoInfo);
                Assert.Contains("保存成功", Site.Postback(admin, "/pages/seo/Title.aspx", new { index = "首次规则", supply = "{name}", news = "资讯", cityindex = "城市", btnSave = "保存" }));
                Assert.Contains("value=\"首次规则\"", admin.GetStringAsync("/pages/seo/Title.aspx").Result);
            }
        }

        [Fact]
        public void RelatedWordsAreSavedAndShownAndTheSearchHostIsOutside()
        {
            using (SiteFiles files = new SiteFiles())
            using (HttpClient admin = Site.LoggedIn())
            {
                // The file is removed first, so this save has to create SeoInfo.xml.
                File.Delete(SeoInfo);
                var words = new { rword1 = "r1", rword2 = "r2", rword3 = "r3", rword4 = "r4", rword5 = "r5", rword6 = "r6", zword1 = "深圳", zword2 = "广州", zword3 = "", btnSave = "保存" };
                // Only one field is sent, so the page refuses the save with the incomplete-input
                // alert.
                Assert.Contains("alert('请输入完整！')", Site.Postback(admin, "/pages/seo/RelatedWords.aspx", new { rword1 = "r1", btnSave = "保存" }));
                Assert.Contains("保存成功", Site.Postback(admin, "/pages/seo/RelatedWords.aspx", words));
                XmlDocument doc = Xml(SeoInfo);
                // The related words go two per main word, so rword3 and rword4 land under
                // MainWord2. XPath positions start at 1, so RelationWord[2] is r4.
                Assert.Equal("r4", doc.SelectSingleNode("SeoInfo/RelationWords/MainWord2/RelationWord[2]").InnerText);
                // zword3 is empty, yet the save still succeeds.
                Assert.Equal("深圳", doc.SelectSingleNode("SeoInfo/CityWords/HotWord1").InnerText);
                string page = admin.GetStringAsync("/pages/seo/RelatedWords.aspx").Result;
                Assert.Contains("type=\"text\" value=\"r6\"", page);
                Assert.Contains("type=\"text\" value=\"广州\"", page);
                foreach (string method in new[] { "BaiduSearch", "BaiduSearch1", "BaiduSearch2" })
                {
                    // Each of the three search calls answers an empty array here.
                    Assert.Empty((JArray)Site.Ajax("nest.admin.pages.seo.RelatedWords", method, new { }, admin)["value"]);
                }
            }
        }

        [Fact]
        public void ModuleRulesAreSavedToSeoInfo()
        {
            using (SiteFiles files = new SiteFiles())
            using (HttpClient admin = Site.LoggedIn())
            {
                // An empty BottomRule is refused with the incomplete-input alert.
                Assert.Contains("alert('请输入完整！')", Site.Postback(admin, "/pages/seo/ModuleRule.aspx", new { TopRule = "顶部", BottomRule = "", btnSave = "保存" }));
                Assert.Contains("保存成功", Site.Postback(admin, "/pages/seo/ModuleRule.aspx", new { TopRule = "<b>{mainword1}</b>", BottomRule = "底部", btnSave = "保存" }));
                // Rules are stored in a value attribute, and markup such as <b> survives
                // unchanged.
                Assert.Equal("<b>{mainword1}</b>", Xml(SeoInfo).SelectSingleNode("SeoInfo/ModuleRules/TopRule/@value").Value);
                Assert.Equal("底部", Xml(SeoInfo).SelectSingleNode("SeoInfo/ModuleRules/BottomRule/@value").Value);
                Assert.Contains(">底部</textarea>", admin.GetStringAsync("/pages/seo/ModuleRule.aspx").Result);
            }
        }

        [Fact]
        public void GenerateConfigSavesTheSeoLinkSwitchAndTheRegionWord()
        {
            using (SiteFiles files = new SiteFiles())
            using (HttpClient admin = Site.LoggedIn())
            {
                string isSeoLink = Path.Combine(Src, "pages", "seo", "IsSeoLink.txt");
                // With IsSeoLink.txt missing, a GET selects option "1" and writes "1" into the
                // file.
                File.Delete(isSeoLink);
                Assert.Contains("<option selected=\"selected\" value=\"1\">", admin.GetStringAsync("/pages/seo/GenerateConfig.aspx").Result);
                Assert.Equal("1", File.ReadAllText(isSeoLink).Trim());
                // The button name goes in as the last argument, so the postback runs the save
                // handler.
                Site.Postback(admin, "/pages/seo/GenerateConfig.aspx", new { IsBold = "0", regionword = "深圳" }, null, "btnSave");
                Assert.Equal("0", File.ReadAllText(isSeoLink).Trim());
                // The region word is written, on its own, into product/c1.txt.
                Assert.Equal("深圳", File.ReadAllText(Path.Combine(Src, "product", "c1.txt")));
                string page = admin.GetStringAsync("/pages/seo/GenerateConfig.aspx").Result;
                Assert.Contains("<option selected=\"selected\" value=\"0\">", page);
                Assert.Contains("value=\"深圳\"", page);
            }
        }

        /// <summary>
        /// Edits page names through ConfigEdit.aspx. An incomplete save must leave Web.config
        /// untouched, yet the product path style is written either way. A complete save updates
        /// appSettings and the file encoding, and the app restarts afterwards.
        /// </summary>
        [Fact]
        public void ConfigEditWritesPageNamesAndEncodingToWebConfigAndTheProductPathStyle()
        {
            string config = Path.Combine(Src, "Web.config");
            // The copy lets the finally block put Web.config back as it was.
            string copy = Path.GetTempFileName();
            File.Copy(config, copy, true);
            try
            {
                using (SiteFiles files = new SiteFiles())
                using (HttpClient admin = Site.LoggedIn())
                {
                    Assert.Contains("id=\"index1\" type=\"text\" value=\"首页\"", admin.GetStringAsync("/pages/seo/ConfigEdit.aspx").Result);
                    var names = new Dictionary<string, string>
                    {
                        { "index1", "主页" }, { "supply1", "产品" }, { "news1", "资讯" }, { "contact1", "联系" }, { "download1", "下载" },
                        { "sitemap1", "地图" }, { "rss1", "订阅" }, { "previouspage1", "前页" }, { "nextpage1", "后页" }, { "previnfo1", "前篇" },
                        { "nextinfo1", "后篇" }, { "details", "位置" }, { "description1", "" }, { "propath", "0" }, { "languagetype", "0" }
                    };
                    // Here description1 is empty, so the page alerts and Web.config stays
                    // byte-for-byte the same as the copy.
                    Assert.Contains("alert('请输入完整！')", Site.Postback(admin, "/pages/seo/ConfigEdit.aspx", names, null, "btnSave"));
                    Assert.Equal(File.ReadAllText(copy), File.ReadAllText(config));
                    // The path style file is still written on the refused save. A propath of "0"
                    // leaves "1".
                    Assert.Equal("1", File.ReadAllText(Path.Combine(Src, "pages", "seo", "ProPathEdit.txt")));
                    names["propath"] = "-1";
                    Site.Postback(admin, "/pages/seo/ConfigEdit.aspx", names, null, "btnSave");
                    // A propath of "-1" leaves an empty file.
                    Assert.Equal("", File.ReadAllText(Path.Combine(Src, "pages", "seo", "ProPathEdit.txt")));
                    names["propath"] = "0";
                    names["description1"] = "说明";
                    Assert.Contains("保存成功", Site.Postback(admin, "/pages/seo/ConfigEdit.aspx", names, null, "btnSave"));
                    // Saving Web.config restarts the app, so the test waits before it reads the
                    // file and logs in again.
                    Restarted(admin);
                    XmlDocument doc = Xml(config);
                    // Form field index1 is stored under the key "index", and details under
                    // "newsnavigation".
                    Assert.Equal("主页", doc.SelectSingleNode("//appSettings/add[@key='index']/@value").Value);
                    Assert.Equal("位置", doc.SelectSingleNode("//appSettings/add[@key='newsnavigation']/@value").Value);
                    // Language type "0" gives the UTF-8 file encoding.
                    Assert.Equal("UTF-8", doc.SelectSingleNode("//globalization/@fileEncoding").Value);
                }
                // The old session ended with the restart, so a new login reads the saved value.
                using (HttpClient admin = Site.LoggedIn())
                {
                    Assert.Contains("id=\"index1\" type=\"text\" value=\"主页\"", admin.GetStringAsync("/pages/seo/ConfigEdit.aspx").Result);
                }
            }
            finally
            {
                // The probe logs in before Web.config is restored, so Restarted can watch that
                // session vanish when the restore triggers a restart.
                using (HttpClient probe = Site.LoggedIn())
                {
                    File.Copy(copy, config, true);
                    File.Delete(copy);
                    Restarted(probe);
                }
            }
        }

        /// <summary>A change of Web.config restarts the application: waits until the session of the client is gone and a login answers.</summary>
        private static void Restarted(HttpClient client)
        {
            // One deadline of 60 seconds covers both waits.
            DateTime end = DateTime.Now.AddSeconds(60);
            // The first wait polls a logged-in page until it stops answering OK, which shows the
            // session was lost to the restart.
            while (DateTime.Now < end && client.GetAsync("/pages/User/desktop.aspx").Result.StatusCode == HttpStatusCode.OK)
            {
                Thread.Sleep(200);
            }
            // The second wait retries logging in until one succeeds. Before the deadline failures
            // are swallowed, and after it the filter no longer matches, so the last exception
            // surfaces.
            while (true)
            {
                try
                {
                    Site.LoggedIn().Dispose();
                    return;
                }
                catch (Exception) when (DateTime.Now < end)
                {
                    Thread.Sleep(500);
                }
            }
        }

        [Fact]
        public void SetProContentsSavesTheProductPathStyle()
        {
            // Uses a client that is not logged in. The handler still writes the style with type=1.
            using (SiteFiles files = new SiteFiles())
            using (HttpClient client = Site.Client())
            {
                Assert.Equal("true", client.GetStringAsync("/pages/ashx/SetProContents.ashx?flag=setprocontents&type=1").Result);
                Assert.Equal("1", File.ReadAllText(Path.Combine(Src, "pages", "seo", "ProPathEdit.txt")));
                // Any other flag answers "" and leaves the file as it was.
                Assert.Equal("", client.GetStringAsync("/pages/ashx/SetProContents.ashx?flag=other&type=0").Result);
                Assert.Equal("1", File.ReadAllText(Path.Combine(Src, "pages", "seo", "ProPathEdit.txt")));
            }
        }

        /// <summary>
        /// Makes a new template folder and switches the company's template to it through
        /// UpdateWebTemplate, then checks the dropdown and the stored css value.
        /// </summary>
        [Fact]
        public void UpdateChoosesTheSiteTemplate()
        {
            string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (SiteFiles files = new SiteFiles())
            using (HttpClient admin = Site.LoggedIn())
            {
                Directory.CreateDirectory(Path.Combine(Src, "template", name));
                string page = admin.GetStringAsync("/pages/seo/update.aspx").Result;
                Assert.Contains("<option selected=\"selected\" value=\"default\">default</option>", page);
                Assert.Contains("<option value=\"" + name + "\">", page);
                Assert.Contains("src=\"/pages/images/show.jpg\"", page);
                const string Update = "nest.admin.pages.seo.update";
                // CheckImg answers whether the given site path exists. The new folder has no
                // preview.jpg, so it answers false for that path.
                Assert.True((bool)Site.Ajax(Update, "CheckImg", new { path = "/template/default/index.html" }, admin)["value"]);
                Assert.False((bool)Site.Ajax(Update, "CheckImg", new { path = "/template/" + name + "/preview.jpg" }, admin)["value"]);
                try
                {
                    // Without the logged-in client the call answers false and the company's css
                    // stays "default".
                    Assert.False((bool)Site.Ajax(Update, "UpdateWebTemplate", new { css = name })["value"]);
                    Assert.Equal("default", Site.Scalar("select css from company order by id desc limit 1"));
                    Assert.True((bool)Site.Ajax(Update, "UpdateWebTemplate", new { css = name }, admin)["value"]);
                    Assert.Equal(name, Site.Scalar("select css from company order by id desc limit 1"));
                    Assert.Contains("<option selected=\"selected\" value=\"" + name + "\">", admin.GetStringAsync("/pages/seo/update.aspx").Result);
                }
                finally
                {
                    // The template is reset to default even if an assertion above fails.
                    Site.Ajax(Update, "UpdateWebTemplate", new { css = "default" }, admin);
                }
                Assert.Equal("default", Site.Scalar("select css from company order by id desc limit 1"));
            }
        }

        [Fact]
        public void TemplateListShowsTheTemplateFoldersAndFiles()
        {
            using (SiteFiles files = new SiteFiles())
            using (HttpClient admin = Site.LoggedIn())
            {
                // With no path, the list links the root template files with an empty path value.
                string list = admin.GetStringAsync("/pages/seo/templatelist.aspx").Result;
                Assert.Contains("templateedit.aspx?path=&amp;file=index.html", list);
                Assert.Contains(">changecity.html<", list);
                Directory.CreateDirectory(Path.Combine(Src, "template", "default", "inc"));
                File.WriteAllText(Path.Combine(Src, "template", "default", "inc", "head.css"), "p{}");
                // With path=inc the folder is selected in the dropdown and only its files are
                // listed, not the root ones.
                list = admin.GetStringAsync("/pages/seo/templatelist.aspx?path=inc").Result;
                Assert.Contains("<option value='inc' selected>inc</option>", list);
                Assert.Contains("templateedit.aspx?path=inc&amp;file=head.css", list);
                Assert.DoesNotContain("file=index.html", list);
            }
        }

        /// <summary>
        /// Checks that a template file is shown encoded in the editor and saved from the form. It
        /// also checks that a path climbing out of the template folder shows no Web.config text and
        /// that a txtfile outside it is not created.
        /// </summary>
        [Fact]
        public void TemplateEditShowsAndSavesATemplateFile()
        {
            using (SiteFiles files = new SiteFiles())
            using (HttpClient admin = Site.LoggedIn())
            {
                string file = Path.Combine(Src, "template", "default", "edit.html");
                File.WriteAllText(file, "<p><%=companyname%></p>");
                string path = "/pages/seo/templateedit.aspx?path=&file=edit.html";
                // Replacing "&gt;" with ">" makes the check hold whether or not the page encodes
                // ">".
                Assert.Contains("&lt;p>&lt;%=companyname%>&lt;/p>", admin.GetStringAsync(path).Result.Replace("&gt;", ">"));
                Assert.Contains("模板保存成功", Site.Postback(admin, path, new { txtRemark1 = "<p><%=phone%></p>" }));
                Assert.Equal("<p><%=phone%></p>", File.ReadAllText(file));
                Assert.DoesNotContain("connectionString", admin.GetStringAsync("/pages/seo/templateedit.aspx?path=../..&file=Web.config").Result);
                string outside = Path.Combine(Src, "edit" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".aspx");
                Site.Postback(admin, path, new { txtfile = outside, txtRemark1 = "<p><%=phone%></p>" });
                Assert.False(File.Exists(outside));
            }
        }

        [Fact]
        public void WapSkinWritesTheMobileSiteSkin()
        {
            using (SiteFiles files = new SiteFiles())
            using (HttpClient admin = Site.LoggedIn())
            {
                Assert.Contains("/ajaxpro/nest.admin.pages.seo.WapSkin,nest.admin.ashx", admin.GetStringAsync("/pages/seo/WapSkin.aspx").Result);
                // Without the 3g/Skinfile folder the change answers false.
                Assert.False((bool)Site.Ajax("nest.admin.pages.seo.WapSkin", "Changeskin", new { skin = "blue" }, admin)["value"]);
                Directory.CreateDirectory(Path.Combine(Src, "3g", "Skinfile"));
                Assert.True((bool)Site.Ajax("nest.admin.pages.seo.WapSkin", "Changeskin", new { skin = "blue" }, admin)["value"]);
                // Once the folder exists, the skin name is written on its own into skin.txt.
                Assert.Equal("blue", File.ReadAllText(Path.Combine(Src, "3g", "Skinfile", "skin.txt")));
            }
        }

        [Fact]
        public void PostUrlShowsTheSiteHost()
        {
            using (HttpClient admin = Site.LoggedIn())
            {
                string url = Convert.ToString(Site.Scalar("select url from company order by id desc limit 1"));
                // The page shows the company url as the host query value.
                Assert.Contains("提交网址 ?host=" + url, admin.GetStringAsync("/pages/seo/posturl.aspx").Result);
            }
        }

        [Fact]
        public void CubeWordsManageRedirectsToTheVendorReport()
        {
            using (HttpClient admin = Site.LoggedIn())
            {
                string cid = Convert.ToString(Site.Scalar("select cid from company order by id desc limit 1"));
                string url = Convert.ToString(Site.Scalar("select url from company order by id desc limit 1"));
                // Only the prefix is compared, because the xlh value at the end is not checked.
                Assert.StartsWith("http://cmsmanage.example/Seo_Cube/CubeArea.aspx?cmstype=1&url=" + url + "&cid=" + cid + "&xlh=",
                    Site.Location(admin, "/pages/seo/CubeWordsManage.aspx"));
            }
        }

        /// <summary>
        /// Uploads a verify file through each of the three pages and checks that each upload saves
        /// the file under the site root and rewrites the mobile sitemaps. It then checks that a
        /// wrong extension and an oversized file are rejected without being written.
        /// </summary>
        [Fact]
        public void VerifyFilePagesWriteTheMobileSitemapsAndTakeATxtOrHtmlFile()
        {
            using (SiteFiles files = new SiteFiles())
            using (HttpClient admin = Site.LoggedIn())
            {
                // The postback sends the file in field File1 and presses the inputSubmit button.
                Func<string, string, byte[], string> upload = (p, file, data) => Site.Postback(admin, p, new { inputSubmit = "上传" }, fileField: "File1", fileName: file, file: data);
                foreach (string page in new[] { "Upload_VerifyFile", "Upload_VerifyFile_Baidu", "Upload_VerifyFile_Sougou" })
                {
                    string path = "/pages/SEO_Mobile/" + page + ".aspx";
                    // The page name plus a random suffix keeps each upload's file name distinct.
                    string name = page.ToLower() + "_" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".txt";
                    // The sitemaps are deleted before each upload, so their presence afterwards
                    // shows this upload rewrote them.
                    File.Delete(Path.Combine(Src, "baidu_sitemap.xml"));
                    File.Delete(Path.Combine(Src, "sougou_sitemap.xml"));
                    Assert.Contains("上传成功", upload(path, name, new byte[] { 65, 66 }));
                    // The bytes 65 and 66 are "AB", so the file is stored exactly as uploaded.
                    Assert.Equal("AB", File.ReadAllText(Path.Combine(Src, name)));
                    Assert.Contains("/3g/pro_article.aspx", File.ReadAllText(Path.Combine(Src, "baidu_sitemap.xml")));
                    Assert.Contains("/about/about(\\d+).html</pc_url_pattern>", File.ReadAllText(Path.Combine(Src, "sougou_sitemap.xml")));
                    Assert.True(File.Exists(Path.Combine(Src, "shenma_sitemap.xml")));
                }
                Assert.Contains("对不起,文件必须为.txt、.html类型!", upload("/pages/SEO_Mobile/Upload_VerifyFile.aspx", "verify.exe", new byte[] { 1 }));
                Assert.False(File.Exists(Path.Combine(Src, "verify.exe")));
                // 1,024,001 bytes is over the limit named in the message, so it is refused.
                Assert.Contains("大小不能超过1M!", upload("/pages/SEO_Mobile/Upload_VerifyFile.aspx", "big.html", new byte[1024001]));
                Assert.False(File.Exists(Path.Combine(Src, "big.html")));
                Assert.Equal(HttpStatusCode.OK, admin.GetAsync("/pages/SEO_Mobile/RefreshCache.aspx").Result.StatusCode);
            }
        }

        [Fact]
        public void CitySearchReturnsTheCustomAreaCityData()
        {
            using (SiteFiles files = new SiteFiles())
            using (HttpClient admin = Site.LoggedIn())
            {
                Assert.Contains("自定义地区", admin.GetStringAsync("/pages/customarea/BuildAreaManage.aspx").Result);
                string data = Path.Combine(Src, "pages", "customarea", "citydata.txt");
                File.Delete(data);
                // With citydata.txt missing, the handler answers "" and creates the file.
                Assert.Equal("", admin.GetStringAsync("/pages/ashx/CitySearch.ashx").Result);
                Assert.True(File.Exists(data));
                File.WriteAllText(data, "龙华|longhua\n宝安|baoan\n");
                // The trailing newline is not in the answer. Removing "\r" makes the comparison
                // hold whatever line endings are used.
                Assert.Equal("龙华|longhua\n宝安|baoan", admin.GetStringAsync("/pages/ashx/CitySearch.ashx").Result.Replace("\r", ""));
                File.Delete(data);
            }
        }

        /// <summary>
        /// Checks that a request with a language sub-domain Host header is served from that
        /// language's folder. The same path on the default host is not found. The folder's index
        /// page answers the root with or without a query, and an .aspx page there runs.
        /// </summary>
        [Fact]
        public void ALanguageSubDomainReachesItsFolder()
        {
            using (SiteFiles files = new SiteFiles())
            using (HttpClient client = Site.Client())
            {
                string name = "about" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".html";
                Directory.CreateDirectory(Path.Combine(Src, "en"));
                File.WriteAllText(Path.Combine(Src, "en", name), "<p>about us</p>");
                HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Get, "/" + name);
                req.Headers.Host = "en.site.example";
                HttpResponseMessage resp = client.SendAsync(req).Result;
                Assert.Equal("<p>about us</p>", resp.Content.ReadAsStringAsync().Result);
                // Without the sub-domain Host header the file is not found at the root.
                Assert.Equal(HttpStatusCode.NotFound, client.GetAsync("/" + name).Result.StatusCode);
                Assert.Equal("<p>about us</p>", client.GetStringAsync("/en/" + name).Result);
                File.WriteAllText(Path.Combine(Src, "en", "index.html"), "<p>en home</p>");
                req = new HttpRequestMessage(HttpMethod.Get, "/");
                req.Headers.Host = "en.site.example";
                Assert.Equal("<p>en home</p>", client.SendAsync(req).Result.Content.ReadAsStringAsync().Result);
                req = new HttpRequestMessage(HttpMethod.Get, "/?from=Mail");
                req.Headers.Host = "en.site.example";
                Assert.Equal("<p>en home</p>", client.SendAsync(req).Result.Content.ReadAsStringAsync().Result);
                File.WriteAllText(Path.Combine(Src, "en", "ask.aspx"), "<%@ Page Language=\"C#\" %><%= Request.QueryString[\"name\"] %>");
                req = new HttpRequestMessage(HttpMethod.Get, "/Ask.aspx?name=McLean");
                req.Headers.Host = "en.site.example";
                // The file on disk is "ask.aspx" while the request asks for "Ask.aspx", and it is
                // still run with its query.
                Assert.Equal("McLean", client.SendAsync(req).Result.Content.ReadAsStringAsync().Result);
                File.Delete(Path.Combine(Src, "en", "index.html"));
                req = new HttpRequestMessage(HttpMethod.Get, "/");
                req.Headers.Host = "en.site.example";
                // Once the folder has no index.html, the sub-domain root answers 404.
                Assert.Equal(HttpStatusCode.NotFound, client.SendAsync(req).Result.StatusCode);
                string folder = "f" + Guid.NewGuid().ToString("N").Substring(0, 6);
                Directory.CreateDirectory(Path.Combine(Src, folder));
                File.WriteAllText(Path.Combine(Src, folder, "index.html"), "<p>folder</p>");
                req = new HttpRequestMessage(HttpMethod.Get, "/" + folder + "/");
                req.Headers.Host = "localhost";
                // On the default host a folder path ending in "/" serves that folder's index.html.
                Assert.Equal("<p>folder</p>", client.SendAsync(req).Result.Content.ReadAsStringAsync().Result);
            }
        }
    }
}
