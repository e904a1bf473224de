/*
 * Exercises the company admin pages through logged-in HTTP clients, form postbacks and page-method
 * Ajax calls. It then checks database rows and files under the site source. Several tests work on
 * the latest company row and its cid, which Cid reads and the site-info postback fills in. Setting
 * cid back to 0 makes that postback register the site again. Map and SEO files are deleted or
 * rewritten, and the shared collection keeps these tests from running alongside others that touch
 * the same files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>The company pages under /pages/company and their handlers.</summary>
    [Collection("site files")]
    public class CompanyTests
    {
        /// <summary>
        /// Reads the cid of the company row with the highest id, as text; it stays 0 until the
        /// site-info page registers the site.
        /// </summary>
        private static string Cid()
        {
            return Convert.ToString(Site.Scalar("select cid from company order by id desc limit 1"));
        }

        /// <summary>
        /// Builds the site-info form with the given company name, a fixed URL, title and
        /// description, and three keywords in positions 1 to 3.
        /// </summary>
        private static Dictionary<string, string> SiteForm(string name)
        {
            return new Dictionary<string, string>
            {
                { "txtCompanyName", name }, { "txtUrl", "www.gangguan.example" }, { "txtTitle", "钢管网" }, { "txtInfo", "专业生产" },
                { "txtKeyName1", "钢管" }, { "txtKeyName2", "阀门" }, { "txtKeyName3", "法兰" }, { "txthangye", "0" }
            };
        }

        [Fact]
        public void SiteInfoRegistersTheSiteAndKeywordsWithTheVendor()
        {
            // cid 0 makes the page treat the site as unregistered, and clearing keyinfo removes
            // any earlier keyword state.
            Site.Scalar("update company set cid = 0");
            Site.Scalar("update keyinfo set f = '', keyname = ''");
            using (HttpClient admin = Site.LoggedIn())
            {
                string id = Convert.ToString(Site.Scalar("select id from company order by id desc limit 1"));
                // Without an id, the page redirects to itself with the latest company's id.
                Assert.EndsWith("Company_Info.aspx?id=" + id, admin.GetAsync("/pages/company/Company_Info.aspx").Result.Headers.Location.ToString());
                string page = Site.Postback(admin, "/pages/company/Company_Info.aspx?id=" + id, SiteForm("钢管公司"));
                // A first registration answers with the under-review message, not the plain save
                // message.
                Assert.Contains("showdiv('审核中，请十分钟后重新登陆！',0)", page);

                int cid = Convert.ToInt32(Cid());
                Assert.NotEqual(0, cid);
                Assert.Equal("钢管公司", (string)Site.Scalar("select companyname from companyitem where id = @p0", cid));
                // The new companyitem row starts in state 0.
                Assert.Equal(0, Convert.ToInt32(Site.Scalar("select state from companyitem where id = @p0", cid)));
                // One guest row is written for each keyword, with pm holding the keyword's
                // position; position 2 carries the second keyword.
                Assert.Equal(3L, (long)Site.Scalar("select count(*) from guest where cid = @p0", cid));
                Assert.Equal("阀门", (string)Site.Scalar("select lxr from guest where cid = @p0 and pm = 2", cid));
                // All three keyinfo rows get f "2", listed here in id order.
                Assert.Equal("2,2,2", (string)Site.Scalar("select string_agg(f, ',' order by id) from keyinfo"));
                Assert.Equal("钢管", (string)Site.Scalar("select keyname from keyinfo where id = 1"));

                // f = "2": the keyword is updated again on the vendor; the site stays registered
                Dictionary<string, string> again = SiteForm("钢管公司");
                again["txtKeyName2"] = "闸阀";
                Assert.Contains("showdiv('审核中，请十分钟后重新登陆！',0)", Site.Postback(admin, "/pages/company/Company_Info.aspx?id=" + id, again));
                // The guest row for position 2 is updated in place, so the count below stays at
                // three.
                Assert.Equal("闸阀", (string)Site.Scalar("select lxr from guest where cid = @p0 and pm = 2", cid));
                Assert.Equal("闸阀", (string)Site.Scalar("select keyname2 from companyitem where id = @p0", cid));
                Assert.Equal(3L, (long)Site.Scalar("select count(*) from guest where cid = @p0", cid));
            }
        }

        [Fact]
        public void ApprovalLocksNameUrlAndApprovedKeywords()
        {
            using (HttpClient admin = Site.LoggedIn())
            {
                string id = Convert.ToString(Site.Scalar("select id from company order by id desc limit 1"));
                // Resetting cid makes the postback register a fresh site under this name.
                Site.Scalar("update company set cid = 0");
                Site.Postback(admin, "/pages/company/Company_Info.aspx?id=" + id, SiteForm("阀门公司"));
                int cid = Convert.ToInt32(Cid());
                // State 1 locks the company name and URL.
                Site.Scalar("update companyitem set state = 1 where id = @p0", cid);
                // Sets keyword 1 to f "1", keyword 2 to "0" and the rest to "2". The page renders
                // the first two keyword boxes read-only and leaves the third editable.
                Site.Scalar("update keyinfo set f = case id when 1 then '1' when 2 then '0' else '2' end");

                string page = admin.GetStringAsync("/pages/company/Company_Info.aspx?id=" + id).Result;
                Assert.Matches("id=\"txtCompanyName\"[^>]*readonly", page);
                Assert.Matches("id=\"txtUrl\"[^>]*readonly", page);
                Assert.Matches("id=\"txtKeyName1\"[^>]*readonly", page);
                Assert.Matches("id=\"txtKeyName2\"[^>]*readonly", page);
                Assert.DoesNotMatch("id=\"txtKeyName3\"[^>]*readonly", page);

                Dictionary<string, string> form = SiteForm("改名公司");
                form["txtKeyName1"] = "改词";
                form["txtKeyName3"] = "新词";
                // In state 1 a save succeeds but keeps the old name and the locked keyword 1,
                // while the open keyword 3 takes the new value.
                Assert.Contains("showdiv('保存成功！',1)", Site.Postback(admin, "/pages/company/Company_Info.aspx?id=" + id, form));
                Assert.Equal("阀门公司", (string)Site.Scalar("select companyname from companyitem where id = @p0", cid));
                Assert.Equal("钢管", (string)Site.Scalar("select keyname1 from companyitem where id = @p0", cid));
                Assert.Equal("新词", (string)Site.Scalar("select keyname3 from companyitem where id = @p0", cid));

                // approved: the site's data is saved
                Site.Scalar("update companyitem set state = 2 where id = @p0", cid);
                // In state 2 the whole form is saved again, name included.
                Assert.Contains("showdiv('保存成功！',1)", Site.Postback(admin, "/pages/company/Company_Info.aspx?id=" + id, SiteForm("改名公司")));
                Assert.Equal("改名公司", (string)Site.Scalar("select companyname from companyitem where id = @p0", cid));
            }
        }

        [Fact]
        public void SeoTitleAndMapCardComeFromTheSiteData()
        {
            string seo = Path.Combine(Site.Src, "pages", "seo", "SeoInfo.xml");
            string map = Path.Combine(Site.Src, "pages", "company", "CompanyMap.txt");
            // With the map file deleted, the map card shows its not-set message.
            File.Delete(map);
            using (SiteFiles files = new SiteFiles())
            using (HttpClient admin = Site.LoggedIn())
            {
                Assert.Contains("企业地理位置未设置！", admin.GetStringAsync("/pages/company/CompanyMapInfo.aspx").Result);
                File.WriteAllText(map, "120.15,30.28");
                Assert.Contains("addAddress('120.15','30.28',", admin.GetStringAsync("/pages/company/CompanyMapInfo.aspx").Result);

                const string page = "nest.admin.pages.company.Company_Info";
                // Page methods are called through Site.Ajax by the page's class name. With no
                // IndexRule in the SEO file, the title is empty.
                Assert.Equal("", (string)Site.Ajax(page, "GetSEOTitle", new { }, admin)["value"]);
                File.WriteAllText(seo, "<SeoInfo><TitleRules><IndexRule>首页标题规则</IndexRule></TitleRules></SeoInfo>");
                // GetSEOTitle returns the text of TitleRules/IndexRule.
                Assert.Equal("首页标题规则", (string)Site.Ajax(page, "GetSEOTitle", new { }, admin)["value"]);
            }
        }

        [Fact]
        public void KeyExtendCombinesPrefixesAndSuffixesAndSavesThem()
        {
            // Keyword 3 is empty so the output below shows what an empty keyword yields.
            Site.Scalar("update company set keyname1 = '钢管', keyname2 = '阀门', keyname3 = ''");
            var fields = new Dictionary<string, string> { { "btnGenerate", "生成" }, { "extrakey", "" } };
            for (int i = 1; i <= 5; i++)
            {
                // Only prefix 1 and suffix 2 are filled; the other boxes stay empty and add
                // nothing.
                fields["front" + i] = i == 1 ? "优质" : "";
                fields["behind" + i] = i == 2 ? "厂家" : "";
            }
            using (HttpClient admin = Site.LoggedIn())
            {
                string page = Site.Postback(admin, "/pages/company/KeyExtend.aspx", fields);
                // Each prefix joins each keyword in order, then each keyword joins each suffix,
                // one per CRLF line. The empty third keyword leaves the bare affix: "优质" + ""
                // gives "优质".
                Assert.Contains("优质钢管\r\n优质阀门\r\n优质\r\n钢管厂家\r\n阀门厂家\r\n厂家", WebUtility.HtmlDecode(page));

                // Save writes the extrakey box to a text file at the site root.
                Site.Postback(admin, "/pages/company/KeyExtend.aspx", new Dictionary<string, string> { { "btnSave", "保存" }, { "extrakey", "优质钢管\r\n钢管厂家" } });
                string file = Path.Combine(Site.Src, "extrakeywords.txt");
                // The file is written in GB2312, so it is read back with that encoding.
                Assert.Equal("优质钢管\r\n钢管厂家", File.ReadAllText(file, Encoding.GetEncoding("GB2312")));
            }
            using (HttpClient anonymous = Site.Client())
            {
                // Without a login, the page answers 302 Found.
                Assert.Equal(HttpStatusCode.Found, anonymous.GetAsync("/pages/company/KeyExtend.aspx").Result.StatusCode);
            }
        }

        [Fact]
        public void MapPointIsSavedAndShownWithDefaultWhenMissing()
        {
            string file = Path.Combine(Site.Src, "pages", "company", "CompanyMap.txt");
            File.Delete(file);
            using (HttpClient admin = Site.LoggedIn())
            {
                // With no saved point, the map script falls back to fixed unquoted coordinates.
                Assert.Contains("addAddress(116.395645,39.929986);", admin.GetStringAsync("/pages/company/Company_Map.aspx").Result);
                // SaveAddress stores the point as "lng,lat".
                Assert.Equal("数据保存成功！", admin.GetStringAsync("/pages/ashx/SaveAddress.ashx?lng=120.15&lat=30.28").Result);
                Assert.Equal("120.15,30.28", File.ReadAllText(file).Trim());
                Assert.Contains("addAddress('120.15','30.28');", admin.GetStringAsync("/pages/company/Company_Map.aspx").Result);
                // a quote in a saved value stays inside the script's string
                Assert.Equal("数据保存成功！", admin.GetStringAsync("/pages/ashx/SaveAddress.ashx?lng=120.15&lat=30'28").Result);
                Assert.Contains("addAddress('120.15','30\\u002728');", admin.GetStringAsync("/pages/company/Company_Map.aspx").Result);
                // The map card escapes the same quote as an HTML entity instead.
                Assert.Contains("addAddress('120.15','30&#39;28',", admin.GetStringAsync("/pages/company/CompanyMapInfo.aspx").Result);
            }
        }

        [Fact]
        public void ContactRegionIsSavedOnTheVendorAndReadBack()
        {
            using (HttpClient admin = Site.LoggedIn())
            {
                HttpResponseMessage resp = admin.GetAsync("/pages/company/Link_We.aspx").Result;
                // Link_We without an id redirects to itself with the latest company id.
                Assert.EndsWith("Link_We.aspx?id=" + Site.Scalar("select id from company order by id desc limit 1"), resp.Headers.Location.ToString());
                const string page = "nest.admin.pages.company.Link_We";
                Assert.Null(Site.Ajax(page, "SaveAddress", new { province = "浙江", city = "杭州" }, admin)["error"]);
                Assert.Null(Site.Ajax(page, "SaveAddress", new { province = "江苏", city = "苏州" }, admin)["error"]);
                // Two saves leave one company_other row for the company; the second overwrites the
                // first.
                Assert.Equal(1L, (long)Site.Scalar("select count(*) from company_other where cid = @p0", Convert.ToInt32(Cid())));
                // GetAddress returns JSON text, whose Company_other array holds the saved region.
                JObject address = JObject.Parse((string)Site.Ajax(page, "GetAddress", new { }, admin)["value"]);
                Assert.Equal("苏州", (string)address["Company_other"][0]["city"]);
            }
        }

        [Fact]
        public void CertificatePicturesAndTypesComeFromThePictureService()
        {
            // Four pictures are seeded: a checked type-2 picture and an unchecked type-1 picture
            // for this company, one for another cid, and a type-2 picture whose title holds HTML
            // with ischeck 2.
            Site.Scalar("insert into sitecertipic (cid, pictype, pictitle, picpath, ischeck, checker, checkdate) values (@p0, 2, '证书甲', 'c/1.jpg', 1, '李四', '2026-03-04 05:06:07')", Cid());
            Site.Scalar("insert into sitecertipic (cid, pictype, pictitle, picpath, ischeck) values (@p0, 1, '执照乙', 'c/2.jpg', 0)", Cid());
            Site.Scalar("insert into sitecertipic (cid, pictype, pictitle, picpath, ischeck) values ('99999', 1, '别家的', 'c/3.jpg', 0)");
            Site.Scalar("insert into sitecertipic (cid, pictype, pictitle, picpath, ischeck) values (@p0, 2, '<b>证书丙</b>', 'c/4.jpg', 2)", Cid());
            using (HttpClient admin = Site.LoggedIn())
            {
                Assert.Contains("<option value=\"2\">资质证书</option>", admin.PostAsync("/pages/ashx/GetPicType.ashx", null).Result.Content.ReadAsStringAsync().Result);

                // Type 2 with an empty ischeck lists both type-2 pictures of this company and none
                // of type 1.
                string table = admin.PostAsync("/pages/ashx/GetCompanyPic.ashx", new FormUrlEncodedContent(new Dictionary<string, string> { { "type", "2" }, { "ischeck", "" } })).Result.Content.ReadAsStringAsync().Result;
                Assert.Contains(">证书甲<", table);
                Assert.Contains(">已审核<", table);
                Assert.Contains(">2026-03-04 05:06:07<", table);
                Assert.DoesNotContain("执照乙", table);
                // The title's markup is HTML-encoded in the cell.
                Assert.Contains(">&lt;b&gt;证书丙&lt;/b&gt;<", table);
                // With ischeck "1&" the checked picture is left out.
                table = admin.PostAsync("/pages/ashx/GetCompanyPic.ashx", new FormUrlEncodedContent(new Dictionary<string, string> { { "type", "2" }, { "ischeck", "1&" } })).Result.Content.ReadAsStringAsync().Result;
                Assert.DoesNotContain("证书甲", table);

                // ptype -1 takes every type and pstate 0 only unchecked pictures, limited to this
                // company's cid.
                string page = Site.Postback(admin, "/pages/company/Company_Pic.aspx", new Dictionary<string, string> { { "ptype", "-1" }, { "pstate", "0" }, { "ButtonDataBind", "查询" } });
                Assert.Contains("/c/2.jpg", page);
                Assert.Contains("执照乙 营业执照 未审核", page);
                Assert.DoesNotContain("证书甲", page);
                Assert.DoesNotContain("别家的", page);

                // 类型选项由页面脚本 (GetTypeList) 加入: 所选类型照样筛选, 重绘后仍选中
                page = Site.Postback(admin, "/pages/company/Company_Pic.aspx", new Dictionary<string, string> { { "ptype", "2" }, { "pstate", "-1" }, { "ButtonDataBind", "查询" } });
                Assert.Contains("证书甲 资质证书 已审核", page);
                Assert.DoesNotContain("执照乙", page);
                // The chosen type is written back into the page script so it stays selected.
                Assert.Contains("v = '2';", page);
            }
        }

        [Fact]
        public void PictureListSeedsTypeThreeAndDeletesByType()
        {
            using (HttpClient admin = Site.LoggedIn())
            {
                // Opening the list for type 3 seeds three rows of that type.
                admin.GetStringAsync("/pages/company/pic_upload_list.aspx?typeid=3").Wait();
                Assert.Equal(3L, (long)Site.Scalar("select count(*) from gg_list where typeid = 3"));
                Site.Scalar("update gg_list set logopath = 'logo.png', sm = '标志' where typeid = 3");
                Site.Scalar("insert into gg_list (typeid, logopath, sm) values (1, 'ad.png', '广告')");
                int adId = Convert.ToInt32(Site.Scalar("select max(id) from gg_list where typeid = 1"));

                // The list shows only its own type; reopening it seeds nothing more.
                string logos = admin.GetStringAsync("/pages/company/pic_upload_list.aspx?typeid=3").Result;
                Assert.Contains("标志", logos);
                Assert.DoesNotContain("广告", logos);
                Assert.Equal(3L, (long)Site.Scalar("select count(*) from gg_list where typeid = 3"));

                // Deleting a type-3 row empties its logopath instead of removing it, so three rows
                // remain.
                Delete(admin, "/pages/company/pic_upload_list.aspx?typeid=3", logos);
                Assert.Equal(1L, (long)Site.Scalar("select count(*) from gg_list where typeid = 3 and logopath = ''"));
                Assert.Equal(3L, (long)Site.Scalar("select count(*) from gg_list where typeid = 3"));

                // A type-1 row is removed outright.
                Delete(admin, "/pages/company/pic_upload_list.aspx?typeid=1", admin.GetStringAsync("/pages/company/pic_upload_list.aspx?typeid=1").Result);
                Assert.Equal(0L, (long)Site.Scalar("select count(*) from gg_list where id = @p0", adId));
            }
        }

        /// <summary>Presses the first row's delete link (a postback of the grid's LinkButton).</summary>
        private static void Delete(HttpClient client, string path, string page)
        {
            // The postback target is the argument of the first __doPostBack call, quoted with
            // either ' or its HTML entity. The reply must start with a Location line, which shows
            // the delete redirected.
            Match m = Regex.Match(page, "__doPostBack\\((?:&#39;|')([^&']+)(?:&#39;|')");
            Assert.True(m.Success);
            Assert.StartsWith("Location: ", Site.Postback(client, path, null, page, m.Groups[1].Value));
        }

        [Fact]
        public void IntroductionAndPhoneFromTheEditorsAppearOnTheHomePage()
        {
            using (SiteFiles files = new SiteFiles())
            using (Generator gen = new Generator())
            {
                new Data();
                string id = Convert.ToString(Site.Scalar("select id from company order by id desc limit 1"));
                // Both editors must expose the attributes that the posts below set.
                Assert.Contains("company_gk=\"", gen.Client.GetStringAsync("/pages/company/Company_gkedit.aspx").Result);
                Assert.Contains("'phone'", gen.Client.GetStringAsync("/pages/company/Link_We.aspx?id=" + id).Result);
                foreach (string set in new[] { "company_gk=\"钢管&#10;专业生产\"", "phone=\"0571-88886666\"" })
                {
                    // Each CPostData call updates one attribute of the company and returns 1. The
                    // &#10; in the XML attribute becomes a newline in the stored introduction.
                    Assert.Equal(1, (int)Site.Ajax("BusinessRules.CFactory", "CPostData", new { xml = "<Company ID=\"" + id + "\" " + set + " OperateType=\"2\" />" }, gen.Client)["value"]);
                }
                // The company cache is refreshed before generating, so the home page uses the new
                // values.
                Site.Ajax("nest.admin.pages.BasePage", "UpdateCDataCache", new { nodename = "company" }, gen.Client);
                gen.Open();
                // Page 0 regenerates the home page read below.
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 0, isdel = false }));
                string html = Site.Get("/Default.aspx");
                // The newline from the introduction appears as-is inside the div.
                Assert.Contains("<div>钢管\n专业生产</div>", html);
                Assert.Contains(" 0571-88886666 ", html);
            }
        }

        [Fact]
        public void EditorPagesWithEmptyCodeOpen()
        {
            using (HttpClient admin = Site.LoggedIn())
            {
                // Each editor page must render a form.
                foreach (string p in new[] { "Company_gkedit", "Company_ggedit", "Company_shangmEdit", "pic_upload", "ExpressInfo" })
                {
                    Assert.Contains("<form", admin.GetStringAsync("/pages/company/" + p + ".aspx").Result);
                }
                // ExpressInfo also renders its courier box.
                Assert.Contains("id=\"txtkuaidi\"", admin.GetStringAsync("/pages/company/ExpressInfo.aspx").Result);
            }
        }
    }
}
