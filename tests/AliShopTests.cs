using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>1688 shops: what the tests put in (a shop in SalesChannel, offers in the 1688 stand-in), its sign-in and the alerts of a page.</summary>
    public static class Ali
    {
        /// <summary>
        /// The channel grid page; most tests start here and post back to it.
        /// </summary>
        public const string Channel = "/pages/AliData/Channel.aspx";

        /// <summary>
        /// Reads the cid of the company row with the highest id. NewChannel stores it in exts2, and
        /// AddingAShopNeedsANameAndTheCompanySerial compares the saved shop's exts2 with it, so the
        /// two only agree while no newer company row appears between the calls.
        /// </summary>
        public static string Cid()
        {
            return Convert.ToString(Site.Scalar("select cid from company order by id desc limit 1"));
        }

        /// <summary>
        /// Gives "shop" plus the first 8 hex digits of a new GUID, for example shop3f9a1c07. Offers
        /// and albums seeded under this login stay out of other tests' listings.
        /// </summary>
        public static string NewLogin()
        {
            return "shop" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// The appkey written here comes back in the authorize URL as client_id=8001688 (see
        /// AuthorizingAShopSignsInOn1688AndStoresItsTokens). The row is inserted without authority,
        /// so Download and the album button refuse it until Authorize runs.
        /// </summary>
        public static Guid NewChannel(string name)
        {
            Guid id = Guid.NewGuid();
            Site.Scalar("insert into saleschannel (id, name, appkey, secretskey, exts2) values (@p0, @p1, '8001688', 'nestarchives', @p2)", id, name, Cid());
            return id;
        }

        /// <summary>
        /// ranges holds two numbers joined by ':', with several pairs separated by ';'. With
        /// "1:12.5", the edit link later carries pricerange=12.5. An empty string gives no price
        /// range, and downloading then needs SKU trade support. The (long) unboxing cast needs
        /// offerid to come back as a 64-bit integer.
        /// </summary>
        public static long NewOffer(string login, string subject, string ranges, int amount = 100)
        {
            return (long)Site.Scalar("insert into alioffer (loginid, subject, details, price, priceranges, amount) values (@p0, @p1, '<p>详情</p>', 10, @p2, @p3) returning offerid",
                login, subject, ranges, amount);
        }

        /// <summary>Index of the channel's row in the channel grid.</summary>
        public static int Row(string page, Guid id)
        {
            // Collects every cell whose text is a 36-character lowercase GUID, in page order, and
            // returns the position of id, or -1 when it is gone. Guid.ToString() gives the same
            // hyphenated lowercase form. The index is the row number that GridView commands such
            // as "Edit$2" take, so only channel ids may fill such cells.
            return Regex.Matches(page, "<td>([0-9a-f-]{36})</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToList().IndexOf(id.ToString());
        }

        /// <summary>Signs in as the member on the 1688 sign-in page and answers where it sends the browser back.</summary>
        public static string SignIn(HttpClient client, string authorizeUrl, string login)
        {
            HttpResponseMessage resp = client.PostAsync(authorizeUrl, new FormUrlEncodedContent(new Dictionary<string, string> { { "loginId", login } })).Result;
            // The Found check works only because the client returns the 302 itself instead of
            // following it; the Location header is the callback page with its code.
            Assert.Equal(HttpStatusCode.Found, resp.StatusCode);
            return resp.Headers.Location.ToString();
        }

        /// <summary>The shop's authorization as a user does it: AliMa.ashx, the 1688 sign-in, the callback page.</summary>
        public static void Authorize(HttpClient admin, Guid id, string login)
        {
            // AliMa.ashx answers with a redirect whose Location is the 1688 authorize URL for this
            // channel. SignIn turns that into the callback URL, and fetching the callback stores
            // the authority.
            HttpResponseMessage start = admin.PostAsync("/pages/ashx/AliMa.ashx", new FormUrlEncodedContent(new Dictionary<string, string> { { "flag", "authorize" }, { "id", id.ToString() } })).Result;
            Assert.Contains("alert('授权成功')", admin.GetStringAsync(SignIn(admin, start.Headers.Location.ToString(), login)).Result);
        }

        public static IList<string> Alerts(string page)
        {
            return Regex.Matches(page, @"<script>[^<]*?alert\('([^']*)'\)").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }
    }

    /// <summary>
    /// The xUnit collection "site files" keeps these tests from running in parallel with others in
    /// the same collection, since they rewrite aliconfig.txt and the company serial.
    /// </summary>
    [Collection("site files")]
    public class AliShopTests
    {
        /// <summary>
        /// The full page type name builds the AjaxPro URL "/ajaxpro/&lt;type&gt;,nest.admin.ashx"
        /// and is what Site.Ajax is given.
        /// </summary>
        private const string ChannelType = "nest.admin.pages.AliData.Channel";

        [Fact]
        public void InitTableMarksSetupDoneAndShowsTheAddButton()
        {
            // File.Delete does nothing when the file is already missing, so the page starts
            // uninitialised either way: it shows InitTable and hides Button1.
            File.Delete(Path.Combine(Site.Src, "pages", "AliData", "aliconfig.txt"));
            using (HttpClient admin = Site.LoggedIn())
            {
                string page = admin.GetStringAsync(Ali.Channel).Result;
                Assert.Contains("name=\"InitTable\"", page);
                Assert.DoesNotContain("name=\"Button1\"", page);
                page = Site.Postback(admin, Ali.Channel, new { InitTable = "初始化" }, page);
                Assert.Contains("初始化完成!", Ali.Alerts(page));
                Assert.Contains("name=\"Button1\"", page);
                Assert.Equal("1", File.ReadAllText(Path.Combine(Site.Src, "pages", "AliData", "aliconfig.txt")));
            }
        }

        [Fact]
        public void AddingAShopNeedsANameAndTheCompanySerial()
        {
            // Writes the same "1" that InitTable leaves behind, so the channel page opens with the
            // add button instead of the setup button.
            File.WriteAllText(Path.Combine(Site.Src, "pages", "AliData", "aliconfig.txt"), "1");
            // A random six-hex-digit suffix keeps the name unique, so the lookup by name below
            // finds only this shop.
            string name = "店" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (HttpClient admin = Site.LoggedIn())
            {
                string page = Site.Postback(admin, Ali.Channel, new { Button1 = "添加店铺" });
                // After Button1 adds a row, the first input named "...$ctl00" is the new row's
                // name box; the captured prefix looks like GridView1$ctl02.
                string row = Regex.Match(page, "name=\"(GridView1\\$ctl\\d+)\\$ctl00\"").Groups[1].Value;
                // Every save posts against the same page returned by the add postback, so each
                // attempt starts from the freshly added row.
                Func<string, string> save = n => Site.Postback(admin, Ali.Channel, new Dictionary<string, string> { { row + "$ctl00", n }, { row + "$Button2", "保存" } }, page);
                Assert.Contains("店铺名称不能为空,或者取消添加！", Ali.Alerts(save("")));
                object serial = Site.Scalar("select xuleihao from company order by id desc limit 1");
                // Blanks the serial of every company row so that saving hits the missing-serial
                // check.
                Site.Scalar("update company set xuleihao = null");
                try
                {
                    Assert.Contains("本地公司表中没此公司产品序列号记录！", Ali.Alerts(save(name)));
                }
                finally
                {
                    // Runs even when the assertion fails, and writes the one saved serial back
                    // into every company row.
                    Site.Scalar("update company set xuleihao = @p0", serial);
                }
                Assert.Contains("<td>" + name + "</td>", save(name));
                Assert.Equal(Ali.Cid(), Site.Scalar("select exts2 from saleschannel where name = @p0", name));
            }
        }

        [Fact]
        public void AShopIsRenamedAndDeleted()
        {
            Guid id = Ali.NewChannel("改名前");
            using (HttpClient admin = Site.LoggedIn())
            {
                string page = admin.GetStringAsync(Ali.Channel).Result;
                int row = Ali.Row(page, id);
                // Posting event target GridView1 with argument "Edit$<row>" does what clicking
                // that row's Edit link does.
                page = Site.Postback(admin, Ali.Channel, null, page, "GridView1", "Edit$" + row);
                string prefix = Regex.Match(page, "name=\"(GridView1\\$ctl\\d+)\\$ctl00\" title=\"店铺名称\"").Groups[1].Value;
                // In edit mode the save link is a __doPostBack call with HTML-encoded quotes
                // (&#39;). Its target sits under the same row prefix as the name box, so that
                // prefix is escaped into the pattern.
                string update = Regex.Match(page, "__doPostBack\\(&#39;(" + Regex.Escape(prefix) + "\\$ctl\\d+)&#39;,&#39;&#39;\\)\">保存<").Groups[1].Value;
                page = Site.Postback(admin, Ali.Channel, new Dictionary<string, string> { { prefix + "$ctl00", "改名后" } }, page, update);
                Assert.Equal("改名后", Site.Scalar("select name from saleschannel where id = @p0", id));
                Assert.Contains("<td>改名后</td>", page);

                // The row index is taken again from the page after the update, because the grid
                // has re-rendered.
                page = Site.Postback(admin, Ali.Channel, null, page, "GridView1", "Delete$" + Ali.Row(page, id));
                Assert.Equal(-1, Ali.Row(page, id));
                Assert.Equal(0L, Site.Scalar("select count(*) from saleschannel where id = @p0", id));
            }
        }

        [Fact]
        public void AuthorizingAShopSignsInOn1688AndStoresItsTokens()
        {
            Guid id = Ali.NewChannel("授权店");
            string login = Ali.NewLogin();
            using (HttpClient admin = Site.LoggedIn())
            {
                string page = admin.GetStringAsync(Ali.Channel).Result;
                // Site.Postback yields "Location: <url>" when the page redirects; cutting that
                // prefix leaves the authorize URL.
                string authorize = Site.Postback(admin, Ali.Channel, null, page, "GridView1", "Authorize$" + Ali.Row(page, id)).Substring("Location: ".Length);
                Assert.StartsWith(Site.Root + "/vendor/1688/auth/authorize.htm?client_id=8001688&", authorize);
                // state carries the channel id through the sign-in, so the callback knows which
                // shop it authorizes.
                Assert.Contains("&state=" + id, authorize);

                Assert.Contains("<input name=\"loginId\"", admin.GetStringAsync(authorize).Result);
                // An empty loginId gets the prompt back instead of a redirect.
                Assert.Contains("请输入会员登录名", admin.PostAsync(authorize, new FormUrlEncodedContent(new Dictionary<string, string> { { "loginId", "" } })).Result.Content.ReadAsStringAsync().Result);
                string back = Ali.SignIn(admin, authorize, login);
                Assert.StartsWith(Site.Root + "/pages/AliData/Authorize.aspx?code=", back);
                Assert.Contains("alert('授权成功')", admin.GetStringAsync(back).Result);
                // Authorize.aspx without a code reports failure.
                Assert.Contains("alert('授权失败')", admin.GetStringAsync("/pages/AliData/Authorize.aspx").Result);

                page = admin.GetStringAsync(Ali.Channel).Result;
                // A shop that already has authority gets an alert instead of a new redirect.
                Assert.Contains("该店铺已经授权成功，可以直接下载商品！", Ali.Alerts(Site.Postback(admin, Ali.Channel, null, page, "GridView1", "Authorize$" + Ali.Row(page, id))));
            }
        }

        [Fact]
        public void AliMaAndTheAjaxMethodStartTheSameAuthorization()
        {
            Guid id = Ali.NewChannel("两种授权");
            using (HttpClient admin = Site.LoggedIn())
            {
                Func<string> aliMa = () =>
                {
                    HttpResponseMessage resp = admin.PostAsync("/pages/ashx/AliMa.ashx", new FormUrlEncodedContent(new Dictionary<string, string> { { "flag", "authorize" }, { "id", id.ToString() } })).Result;
                    // Returns the redirect target for a 302; otherwise it returns the body, such
                    // as HadAuthority.
                    return resp.StatusCode == HttpStatusCode.Found ? resp.Headers.Location.ToString() : resp.Content.ReadAsStringAsync().Result;
                };
                // The AjaxPro request is built by hand so the 302 status and its Location header
                // can be checked directly; later the test uses Site.Ajax, which gives the answer's
                // value.
                HttpRequestMessage ajax = new HttpRequestMessage(HttpMethod.Post, "/ajaxpro/" + ChannelType + ",nest.admin.ashx") { Content = new StringContent("{\"id\":\"" + id + "\",\"oldUrl\":\"\"}") };
                ajax.Headers.Add("X-AjaxPro-Method", "Authorize");
                HttpResponseMessage byAjax = admin.SendAsync(ajax).Result;
                Assert.Equal(HttpStatusCode.Found, byAjax.StatusCode);
                string url = aliMa();
                // Two separate calls must yield the same URL, so the authorize URL holds nothing
                // that changes per request.
                Assert.Equal(url, byAjax.Headers.Location.ToString());
                Assert.Contains("/vendor/1688/auth/authorize.htm?", url);

                Assert.Contains("alert('授权成功')", admin.GetStringAsync(Ali.SignIn(admin, url, Ali.NewLogin())).Result);
                Assert.Equal("HadAuthority", aliMa());
                Assert.Equal("HadAuthority", (string)Site.Ajax(ChannelType, "Authorize", new { id = id.ToString(), oldUrl = "" }, admin)["value"]);
                // Any flag other than authorize answers Err.
                Assert.Equal("Err", admin.PostAsync("/pages/ashx/AliMa.ashx", new FormUrlEncodedContent(new Dictionary<string, string> { { "flag", "x" } })).Result.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void DownloadAndAlbumsNeedAuthorityAndAChosenShop()
        {
            Guid id = Ali.NewChannel("未授权店");
            using (HttpClient admin = Site.LoggedIn())
            {
                string page = admin.GetStringAsync(Ali.Channel).Result;
                Assert.Contains("该店铺未授权或者权限过期！", Ali.Alerts(Site.Postback(admin, Ali.Channel, null, page, "GridView1", "Download$" + Ali.Row(page, id))));
                // The AjaxPro UploadPro method answers with the same text the postback alerts.
                Assert.Equal("该店铺未授权或者权限过期！", (string)Site.Ajax(ChannelType, "UploadPro", new { id = id.ToString() }, admin)["value"]);
                // Without a checked radio button, the album button refuses.
                Assert.Contains("没选渠道！", Ali.Alerts(Site.Postback(admin, Ali.Channel, new { btGetAlbumList = "相册" }, page)));

                Ali.Authorize(admin, id, Ali.NewLogin());
                // The page is fetched again after authorizing so the postbacks carry the current
                // grid.
                page = admin.GetStringAsync(Ali.Channel).Result;
                int row = Ali.Row(page, id);
                Assert.Equal("Location: /pages/AliData/InventoryPage.aspx?idChannel=" + id, Site.Postback(admin, Ali.Channel, null, page, "GridView1", "Download$" + row));
                // The AjaxPro answer is the relative target, while the postback redirects to the
                // rooted path.
                Assert.Equal("InventoryPage.aspx?idChannel=" + id, (string)Site.Ajax(ChannelType, "UploadPro", new { id = id.ToString() }, admin)["value"]);
                // Takes the row-th RadioButton1, which assumes each grid row has one radio in the
                // same order as the GUID cells.
                string radio = Regex.Matches(page, "name=\"(GridView1\\$ctl\\d+\\$RadioButton1)\"").Cast<Match>().ElementAt(row).Groups[1].Value;
                Assert.Equal("Location: /pages/AliData/AlbumList.aspx?idChannel=" + id,
                    Site.Postback(admin, Ali.Channel, new Dictionary<string, string> { { radio, "RadioButton1" }, { "btGetAlbumList", "相册" } }, page));
            }
        }

        [Fact]
        public void AlbumsAreListedAndAnImageIsUploaded()
        {
            Guid id = Ali.NewChannel("相册店");
            string login = Ali.NewLogin();
            // The album is seeded under the same login that Authorize uses below, so the shop's
            // album list shows it.
            Site.Scalar("insert into alialbum (loginid, name) values (@p0, '产品图')", login);
            string path = "/pages/AliData/AlbumList.aspx?idChannel=" + id;
            using (HttpClient admin = Site.LoggedIn())
            {
                Ali.Authorize(admin, id, login);
                string page = Site.Postback(admin, path, new { btGetAlbumList = "相册列表" });
                Assert.Contains("<td>产品图</td>", page);
                string radio = Regex.Match(page, "name=\"(GridView4\\$ctl\\d+\\$RadioButton1)\"").Groups[1].Value;

                page = Site.Postback(admin, path, new Dictionary<string, string> { { radio, "RadioButton1" }, { "btUploadImage", "上传图片" } }, page,
                    fileField: "FileUpload1", fileName: "a.jpg", file: new byte[] { 1, 2, 3, 4 });
                string src = Regex.Match(page, "<img id=\"Image1\" src=\"([^\"]+)\"").Groups[1].Value;
                Assert.StartsWith(Site.Root + "/vendor/1688/img/", src);
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, admin.GetByteArrayAsync(src).Result);
                // An empty idChannel gets the alert instead of an upload.
                Assert.Contains("请选择渠道或者刷新渠道界面在操作！", Ali.Alerts(Site.Postback(admin, "/pages/AliData/AlbumList.aspx?idChannel=", new { btUploadImage = "上传图片" })));
            }
        }

        [Fact]
        public void InventoryPageListsPagesAndSearchesTheShopsOffers()
        {
            Guid id = Ali.NewChannel("商品店");
            string login = Ali.NewLogin();
            // Twelve offers at ten rows per page give two pages; page 2 holds 钢管11 and 钢管12.
            for (int i = 1; i <= 12; i++)
            {
                Ali.NewOffer(login, "钢管" + i, "1:10");
            }
            string path = "/pages/AliData/InventoryPage.aspx?idChannel=" + id;
            using (HttpClient admin = Site.LoggedIn())
            {
                Ali.Authorize(admin, id, login);
                string page = admin.GetStringAsync(path).Result;
                Assert.Equal(10, Regex.Matches(page, "<td>钢管\\d+</td>").Count);
                // 输入了查询文字但没按查询就翻页: 按查到的商品分页
                Assert.Equal(new[] { "钢管1", "钢管10", "钢管11", "钢管12" }, Regex.Matches(Site.Postback(admin, path, new { tbName = "钢管1" }, page, "AspNetPager1", "2"), "<td>(钢管\\d+)</td>").Cast<Match>().Select(m => m.Groups[1].Value));
                // Posts against the original page without the text, so paging covers all twelve
                // offers.
                page = Site.Postback(admin, path, null, page, "AspNetPager1", "2");
                Assert.Equal(new[] { "钢管11", "钢管12" }, Regex.Matches(page, "<td>(钢管\\d+)</td>").Cast<Match>().Select(m => m.Groups[1].Value));
                page = Site.Postback(admin, path, new { tbName = "钢管1", btQuery = "查询" }, page);
                Assert.Equal(new[] { "钢管1", "钢管10", "钢管11", "钢管12" }, Regex.Matches(page, "<td>(钢管\\d+)</td>").Cast<Match>().Select(m => m.Groups[1].Value));
                // 清空查询文字再查询: 回到全部商品的第 2 页
                Assert.Equal(new[] { "钢管11", "钢管12" }, Regex.Matches(Site.Postback(admin, path, new { tbName = "", btQuery = "查询" }, page), "<td>(钢管\\d+)</td>").Cast<Match>().Select(m => m.Groups[1].Value));
            }
        }

        [Fact]
        public void CheckedOffersAreDownloadedWithTheirPriceRangesAndSkus()
        {
            Guid id = Ali.NewChannel("下载店");
            string login = Ali.NewLogin();
            // The three price pairs are deliberately not in order. The valve has no ranges, so its
            // download rests on SKU trade support and its one SKU.
            long steel = Ali.NewOffer(login, "下载钢管", "5:8;1:10;20:6.5");
            long valve = Ali.NewOffer(login, "下载阀门", "");
            Site.Scalar("update alioffer set skutradesupport = true where offerid = @p0", valve);
            Site.Scalar("insert into alisku (offerid, specid, attributes, price, amount) values (@p0, 's1', '颜色:红', 9, 5)", valve);
            string path = "/pages/AliData/InventoryPage.aspx?idChannel=" + id;
            using (HttpClient admin = Site.LoggedIn())
            {
                Ali.Authorize(admin, id, login);
                string page = admin.GetStringAsync(path).Result;
                Assert.Contains("请勾选择商品!", Ali.Alerts(Site.Postback(admin, path, new { btDownload = "下载选中" }, page)));
                // Takes the first checkbox, which the assertions below expect to be the steel
                // offer's row.
                string box = Regex.Match(page, "name=\"(GridView3\\$ctl\\d+\\$cbSelect)\"").Groups[1].Value;
                Assert.Contains("下载完成!", Ali.Alerts(Site.Postback(admin, path, new Dictionary<string, string> { { box, "on" }, { "btDownload", "下载选中" } }, page)));

                // ninventory and products keep the offer id as text, hence ToString().
                object product = Site.Scalar("select idproduct from ninventory where offerid = @p0", steel.ToString());
                Assert.Equal("下载钢管", Site.Scalar("select productname from products where id = @p0 and aliofferid = @p1", product, steel.ToString()));

                const string page2 = "nest.admin.pages.AliData.InventoryPage";
                // The AjaxPro Upload rejects an empty list with its own wording, which differs
                // from the postback alert.
                Assert.Equal("请勾选商品！", (string)Site.Ajax(page2, "Upload", new { obj = new string[0], id = id.ToString() }, admin)["value"]);
                Assert.Equal("下载完成!", (string)Site.Ajax(page2, "Upload", new { obj = new[] { valve.ToString() }, id = id.ToString() }, admin)["value"]);
                Assert.Equal("s1 颜色:红", Site.Scalar("select specid || ' ' || attributes from nsku where idninventory = (select id from ninventory where offerid = @p0)", valve.ToString()));

                Site.Scalar("update alioffer set subject = '', skutradesupport = false where offerid = @p0", valve);
                // With an empty subject and no SKU support, the AjaxPro answer begins with the
                // failure text and an ASCII colon.
                Assert.StartsWith("下载失败!,下载失败原因:", (string)Site.Ajax(page2, "Upload", new { obj = new[] { valve.ToString() }, id = id.ToString() }, admin)["value"]);

                // 下载失败的商品名带引号: 提示照样弹出
                Site.Scalar("update alioffer set subject = 'O''Ring' where offerid = @p0", valve);
                Dictionary<string, string> all = Regex.Matches(page, "name=\"(GridView3\\$ctl\\d+\\$cbSelect)\"").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => "on");
                all["btDownload"] = "下载选中";
                Assert.Contains(Ali.Alerts(Site.Postback(admin, path, all, page)), a => a.Contains("O\\u0027Ring下载失败原因：没有价格区间"));
            }
        }

        [Fact]
        public void AnOfferIsEditedThroughModifyOffers()
        {
            Guid id = Ali.NewChannel("修改店");
            string login = Ali.NewLogin();
            long offer = Ali.NewOffer(login, "旧名称", "1:12.5", 30);
            string path = "/pages/AliData/InventoryPage.aspx?idChannel=" + id;
            using (HttpClient admin = Site.LoggedIn())
            {
                Ali.Authorize(admin, id, login);
                // Row 0 is the only offer of this fresh login. The redirect carries the name
                // percent-encoded as UTF-8 in lowercase hex, along with the price from "1:12.5"
                // and the amount 30.
                string edit = Site.Postback(admin, path, null, null, "GridView3", "Update$0").Substring("Location: ".Length);
                Assert.Equal("/pages/AliData/ModifyOffers.aspx?idChannel=" + id + "&name=%e6%97%a7%e5%90%8d%e7%a7%b0&ninventoryid=" + offer + "&pricerange=12.5&amount=30", edit);
                string page = admin.GetStringAsync(edit).Result;
                Assert.Contains("value=\"旧名称\"", page);
                Func<string, string> modify = amount => Site.Postback(admin, edit, new { txtName = "新名称", txtAmount = amount, tbModify = "修改" }, page);
                // A non-numeric amount makes the edit fail.
                Assert.Contains("修改失败!", Ali.Alerts(modify("很多")));
                Assert.Contains("修改完成!", Ali.Alerts(modify("55")));
                Assert.Equal("新名称 55", Site.Scalar("select subject || ' ' || amount from alioffer where offerid = @p0", offer));
            }
        }

        [Fact]
        public void DefaultListsTheOfferOfEverySku()
        {
            // One inventory row with offer 880001 and two SKUs under it.
            object inventory = Site.Scalar("insert into ninventory (subject, offerid) values ('SKU 商品', '880001') returning id");
            Site.Scalar("insert into nsku (idninventory, specid) values (@p0, 'a'), (@p0, 'b')", inventory);
            using (HttpClient admin = Site.LoggedIn())
            {
                // _Default prints the offer id followed by <br/> once per SKU, so two SKUs give
                // two matches.
                Assert.Equal(2, Regex.Matches(admin.GetStringAsync("/pages/AliData/_Default.aspx").Result, "880001<br/>").Count);
            }
        }
    }
}
