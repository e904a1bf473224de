/*
 * Drives the .ashx handlers the front site calls over HTTP, with rows set up and removed through
 * Site.Scalar. Most handlers answer as callback({"retValue":...}). The payment test runs an
 * HttpListener as the billing server that the site asks for merchant settings, then recomputes the
 * form's MD5 signature itself. Tests that change shared rows or files undo those changes in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>The handlers under /ashx that the front site calls: login state, cart, prices, payment, translation, inquiries.</summary>
    [Collection("site files")]
    public class FrontHandlersTests
    {
        /// <summary>
        /// Posts the form URL-encoded, blocks on the result and returns the body whatever the
        /// status.
        /// </summary>
        private static string Post(string path, Dictionary<string, string> form)
        {
            using (HttpClient client = Site.Client())
            {
                return client.PostAsync(path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
            }
        }

        [Fact]
        public void VisitorHandlersAnswerForAVisitorWhoIsNotLoggedIn()
        {
            // Without a login cookie, the login check answers False.
            Assert.Equal("cb({\"retValue\":\"False\"})", Site.Get("/ashx/ValideLogin.ashx?jsoncallback=cb"));
            // alert(1);x is not a plain callback name, so it is dropped and only the parenthesised
            // object is returned.
            Assert.Equal("({\"retValue\":\"False\"})", Site.Get("/ashx/ValideLogin.ashx?jsoncallback=alert(1);x"));
            // Adding to the cart without a login answers Err.
            Assert.Equal("cb({\"retValue\":\"Err\"})", Site.Get("/ashx/PurchaseOrder.ashx?jsoncallback=cb&id=1&quantity=2"));
            Assert.Equal("接口暂不支持！", Site.Get("/ashx/ChinaPay.ashx"));
        }

        [Fact]
        public void LoggedInVisitorAddsToTheCartAndTheSameProductIsMerged()
        {
            Site.Scalar("insert into products (productname, price, isdel) values ('购物车产品', 3, 0)");
            int id = Convert.ToInt32(Site.Scalar("select max(id) from products"));
            // The client shares this container, so the test can seed a cart cookie and read back
            // what the handler writes.
            CookieContainer cookies = new CookieContainer();
            using (HttpClient admin = Site.Client(cookies: cookies))
            {
                // Logs in on this client; the session cookie lands in cookies, and the login check
                // then answers True.
                Site.Ajax("nest.admin.pages.css.Tow_pages.LoginfrmCube", "CheckLoginData", new { UserID = "admin", Password = "nestcms" }, admin);
                Assert.Equal("cb({\"retValue\":\"True\"})", admin.GetStringAsync("/ashx/ValideLogin.ashx?jsoncallback=cb").Result);

                // Seeds the cart cookie with a three-field entry; the final check shows that entry
                // is gone once the handler rewrites the cart.
                cookies.Add(new Uri(Site.Root), new Cookie("admin", "7|1|short"));
                string add = "/ashx/PurchaseOrder.ashx?jsoncallback=cb&id=" + id + "&quantity=2&spec=" + Uri.EscapeDataString("红色");
                Assert.Equal("cb({\"retValue\":\"True\"})", admin.GetStringAsync(add).Result);
                // Adds the same product and spec again without jsoncallback: the answer has no
                // callback name, and the quantities merge, 2 + 2 = 4.
                Assert.Equal("({\"retValue\":\"True\"})", admin.GetStringAsync(add.Replace("jsoncallback=cb&", "")).Result);
                // The cookie value is URL-encoded, so the Chinese spec must be unescaped before
                // comparing.
                string cart = Uri.UnescapeDataString(cookies.GetCookies(new Uri(Site.Root))["admin"].Value);
                // Fields are separated by |; everything after the last | is left out of the
                // comparison.
                Assert.Equal(id + "|4|红色|||", cart.Substring(0, cart.LastIndexOf('|')));
            }
        }

        [Fact]
        public void PriceBracketsGiveThePriceAndTheMinimumOrder()
        {
            // A random product id between 900000 and 998999, so that price brackets from other
            // runs do not mix in.
            int product = 900000 + new Random().Next(99999);
            int inventory = Convert.ToInt32(Site.Scalar("insert into ninventory (idproduct) values (@p0) returning id", product));
            // Three brackets: 2-9 at 10, 10-99 at 8, and 100 or more at 6.
            Site.Scalar("insert into npricerange (idninventory, price, range) values (@p0, 10, '2-9'), (@p0, 8, '10-99'), (@p0, 6, '≥100')", inventory);
            Func<string, string> ask = q => Site.Get("/ashx/Aliproduct.ashx?jsoncallback=cb&id=" + product + "&method=" + q);

            // 5 falls in 2-9, 10 in 10-99 and 500 in the open bracket; 1 is below every bracket,
            // yet getprice still gives the first price.
            Assert.Equal("cb({\"retValue\":\"10\"})", ask("getprice&quantity=5"));
            Assert.Equal("cb({\"retValue\":\"8\"})", ask("getprice&quantity=10"));
            Assert.Equal("cb({\"retValue\":\"6\"})", ask("getprice&quantity=500"));
            Assert.Equal("cb({\"retValue\":\"10\"})", ask("getprice&quantity=1"));
            // getandvalidate answers the price when the quantity reaches the minimum, and
            // False:minimum when it does not.
            Assert.Equal("cb({\"retValue\":\"8\"})", ask("getandvalidate&quantity=99"));
            Assert.Equal("cb({\"retValue\":\"False:2\"})", ask("getandvalidate&quantity=1"));
            // validatenum gives the minimum order, which is the lower end of the first bracket.
            Assert.Equal("cb({\"retValue\":\"2\"})", ask("validatenum"));
            Assert.Equal("({\"retValue\":\"2\"})", Site.Get("/ashx/Aliproduct.ashx?jsoncallback=alert(1);x&id=" + product + "&method=validatenum"));
            Assert.Equal("cb({\"retValue\":\"Err\"})", Site.Get("/ashx/Aliproduct.ashx?jsoncallback=cb&id=0&method=validatenum"));

            // Once the inventory row is marked for SKU trade, getprice writes nothing at all and
            // validatenum writes an empty value.
            Site.Scalar("update ninventory set isskutradesupported = true where id = @p0", inventory);
            Assert.Equal("", ask("getprice&quantity=5"));
            Assert.Equal("cb({\"retValue\":\"\"})", ask("validatenum"));
        }

        /// <summary>
        /// The payment settings are read once per application start, at the first payment: run on a fresh site
        /// (./run.sh test). The test plays the vendor's billing server that the SDK stand-in asks.
        /// </summary>
        [Fact]
        public void AlipayFormIsSignedWithTheMerchantKeyOfAPaidSite()
        {
            // Holds the path and the two query values the handler asked for. It is set before the
            // answer is written, so it is filled by the time Site.Get returns.
            string asked = null;
            HttpListener billing = new HttpListener();
            billing.Prefixes.Add("http://127.0.0.1:8095/payment/");
            billing.Start();
            // Answers a single request with a JSON array holding the partner id, merchant key and
            // seller address.
            Task server = Task.Run(() =>
            {
                HttpListenerContext ctx = billing.GetContext();
                asked = ctx.Request.Url.AbsolutePath + "?cid=" + ctx.Request.QueryString["cid"] + "&xlh=" + ctx.Request.QueryString["xlh"];
                byte[] answer = Encoding.UTF8.GetBytes("[{\"PartnerID\":\"2088000000000001\",\"AliKey\":\"testkey\",\"SellerEmail\":\"seller@shop.example\"}]");
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            });
            string body;
            try
            {
                body = Site.Get("/ashx/AliPay.ashx?jsoncallback=cb&ordercode=A100&totalje=12.50");
            }
            finally
            {
                // Closed even when the request fails, so the prefix is free for the next run.
                billing.Close();
            }

            // Builds the expected query from the newest company row's cid and xuleihao.
            string site = Convert.ToString(Site.Scalar("select 'cid=' || cid || '&xlh=' || xuleihao from company order by id desc limit 1"));
            Assert.Equal("/payment/alipay?" + site, asked);
            // The form travels URL-encoded inside retValue.
            Match m = Regex.Match(body, "^cb\\(\\{\"retValue\":\"(.*)\"\\}\\)$");
            Assert.True(m.Success, body);
            string form = WebUtility.UrlDecode(m.Groups[1].Value);
            Assert.StartsWith("<form id='alipaysubmit' name='alipaysubmit' action='https://mapi.alipay.com/gateway.do?_input_charset=gbk' method='get'>", form);
            // Turns the hidden inputs into a name-to-value map, with HTML entities decoded.
            Dictionary<string, string> fields = Regex.Matches(form, "<input type='hidden' name='([^']*)' value='([^']*)'/>")
                .Cast<Match>().ToDictionary(f => f.Groups[1].Value, f => WebUtility.HtmlDecode(f.Groups[2].Value));
            Assert.Equal("2088000000000001", fields["partner"]);
            Assert.Equal("seller@shop.example", fields["seller_email"]);
            Assert.Equal("12.50", fields["total_fee"]);
            Assert.Equal("A100", fields["out_trade_no"]);
            Assert.Equal("create_direct_pay_by_user", fields["service"]);
            Assert.Equal("MD5", fields["sign_type"]);
            // Recomputes the signature from every field except sign and sign_type. The fields are
            // sorted by ordinal key and joined as key=value with &, e.g.
            // out_trade_no=A100&partner=... The merchant key is then appended, and the result is
            // encoded as GBK, hashed with MD5 and written as lower-case hex.
            string signed = string.Join("&", fields.Where(f => f.Key != "sign" && f.Key != "sign_type")
                .OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + "=" + f.Value));
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.GetEncoding("gbk").GetBytes(signed + "testkey"));
                Assert.Equal(string.Concat(hash.Select(b => b.ToString("x2"))), fields["sign"]);
            }
        }

        [Fact]
        public void TranslationEditorReadsAndWritesPagesUnderTheSiteRootOnly()
        {
            const string B = "/ashx/CmsTranslate.ashx?action=";
            // Site.Src with exactly one trailing slash, so absolute paths are built as root plus a
            // relative part.
            string root = Site.Src.TrimEnd('/') + "/";
            // A new folder under vie with a random name; the site-relative name is kept for the
            // handler.
            string dir = Path.Combine(Site.Src, "vie", "t" + Guid.NewGuid().ToString("N").Substring(0, 6));
            string name = "vie/" + Path.GetFileName(dir);
            try
            {
                Directory.CreateDirectory(Path.Combine(Site.Src, "vie"));
                // GetServerPath turns a site-relative path into the disk path.
                Assert.Equal(dir, Site.Get(B + "GetServerPath&path=/" + name));
                // An .aspx page, Web.config, a listing of the pages folder and a missing file all
                // answer an empty body.
                Assert.Equal("", Site.Get(B + "GetContent&path=" + root + "pages/ZH400/Guide.aspx"));
                Assert.Equal("", Site.Get(B + "GetContent&path=" + root + "Web.config"));
                Assert.Equal("", Site.Get(B + "BindFileList&path=" + root + "pages"));
                Assert.Equal("", Site.Get(B + "GetContent&path=" + root + "nofile.html"));
                Assert.Contains("\"name\":\"vie\"", Site.Get(B + "GetDefaultFiles"));
                // isparent=1 lists the entries of the given root.
                Assert.Contains("\"Name\":\"vie\"", Site.Get(B + "BindFileList&isparent=1&path=" + root));

                // The + is escaped to %2B, so it survives form decoding; the script calling
                // calcelClickHrefByFanyi is stripped before writing.
                Dictionary<string, string> write = new Dictionary<string, string>
                {
                    { "content", Uri.EscapeDataString("<p>1+1</p><script>window.calcelClickHrefByFanyi();</script>") },
                    { "file", name + "/index.html" },
                    { "keywords", "产品|新闻" },
                    { "keyfile", name + "/keys.txt" }
                };
                // Writes index.html and appends each new keyword as a line of the keyword file.
                Assert.Equal("true", Post(B + "WriteToFile", write));
                Assert.Equal("<p>1+1</p>", File.ReadAllText(Path.Combine(dir, "index.html")));
                Assert.Equal("<p>1+1</p>", Site.Get(B + "GetContent&path=" + dir + "/index.html"));
                Assert.Contains("\"Name\":\"index\"", Site.Get(B + "BindFileList&path=" + dir));
                // 新闻 is already in the file, so only 关于 is added, giving three lines.
                write["keywords"] = "新闻|关于";
                Assert.Equal("true", Post(B + "WriteToFile", write));
                Assert.Equal(new[] { "产品", "新闻", "关于" }, File.ReadAllLines(Path.Combine(dir, "keys.txt")));

                // Writes that climb above the site root with ../, that target a non-html page, or
                // that name a keyword file above the root are each refused with false, and no file
                // appears.
                write["file"] = "../" + name + ".html";
                Assert.Equal("false", Post(B + "WriteToFile", write));
                write["file"] = name + "/other.aspx";
                Assert.Equal("false", Post(B + "WriteToFile", write));
                write["file"] = name + "/other.html";
                write["keyfile"] = "../" + name + ".txt";
                Assert.Equal("false", Post(B + "WriteToFile", write));
                Assert.False(File.Exists(Path.Combine(Site.Src, "..", name + ".html")));
                Assert.False(File.Exists(Path.Combine(Site.Src, "..", name + ".txt")));
                Assert.False(File.Exists(Path.Combine(dir, "other.aspx")));
            }
            finally
            {
                // The random folder exists only if a write reached it.
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
                Directory.Delete(Path.Combine(Site.Src, "vie"));
            }
        }

        [Fact]
        public void InquiryIsAddedReadBackAndEditedOnThePurchasePlatform()
        {
            const string B = "/ashx/Inquiry/GetHandler.ashx";
            // ownItem and ownShop record whether the companyitem rows existed beforehand, so
            // cleanup removes only what this test caused.
            int cid = Convert.ToInt32(Site.Scalar("select cid from company order by id desc limit 1"));
            bool ownItem = Site.Scalar("select 1 from companyitem where id = @p0", cid) == null;
            bool ownShop = Site.Scalar("select 1 from companyitem where nestcid = @p0", cid) == null;
            if (ownItem)
            {
                // A companyitem row for this cid is made here when missing and deleted in finally.
                Site.Scalar("insert into companyitem (id, companyname) values (@p0, '询价公司')", cid);
            }
            string id = null;
            try
            {
                // list answers Err for this request.
                Assert.Equal("Err", Post(B, new Dictionary<string, string> { { "method", "list" } }));
                // offername is title|shipping|flag|flag; each {} in productlist is one product
                // with comma-separated fields and | between attachments; demand separates its
                // fields with ?.
                Dictionary<string, string> add = new Dictionary<string, string>
                {
                    { "method", "addInquiry" },
                    { "offername", "求购O'Ring|快递|1|1" },
                    { "productlist", "{钢管,每月,100,根,是,要镀锌,/a.jpg|/b.jpg,/f.zip}{螺丝,每年,5,箱,否,,,}" },
                    { "demand", "2027-01-30?一个月内?浙江?包邮?请选择?undefined?尽快" }
                };
                Assert.Equal("success", Post(B, add));
                // The newest inquiry with this title is the one just added.
                id = Convert.ToString(Site.Scalar("select id from b2b_inquiry where inquerytitle = @p0 order by createtime desc limit 1", "求购O'Ring"));
                // The inquiry's user is a pu_member of type 2.
                Assert.Equal("2", Convert.ToString(Site.Scalar("select membertype from pu_member where id = (select userid from b2b_inquiry where id = @p0)", id)));

                // Both flags set to 1 come back as the custom-made and not-public labels, and the
                // 请选择 and undefined placeholders come back empty.
                Assert.Equal("求购O'Ring|加工/定制品|快递|不公开，只接受推荐|2027-01-30|一个月内|浙江|包邮|||尽快|1",
                    Post(B, new Dictionary<string, string> { { "method", "getInquiry" }, { "id", id } }));
                string rows = Post(B, new Dictionary<string, string> { { "method", "getInquiryProduct" }, { "id", id } });
                // Each product becomes input fields numbered from 0; images go to attach0, and
                // files go to attach1 with a trailing |.
                Assert.Contains("id=\"pro0_name\" class=\"pro_in name_in\" value=\"钢管\"", rows);
                Assert.Contains("id=\"pro1_name\" class=\"pro_in name_in\" value=\"螺丝\"", rows);
                Assert.Contains("id=\"pro0-attach0\" class=\"pro_attach\" value=\"/a.jpg|/b.jpg\"", rows);
                Assert.Contains("id=\"pro0-attach1\" class=\"pro_attach1\" value=\"/f.zip|\"", rows);

                add["id"] = id;
                add["productlist"] = "";
                // Editing with an empty product list answers Err and keeps the stored products.
                Assert.Equal("Err", Post(B, add));
                Assert.Contains("value=\"钢管\"", Post(B, new Dictionary<string, string> { { "method", "getInquiryProduct" }, { "id", id } }));
                add["offername"] = "求购无缝钢管|物流|0|0";
                add["productlist"] = "{无缝钢管<b>,每周,20,吨,否,,,}";
                // A normal edit replaces the title, flags and products; flags of 0 give the
                // standard and public labels.
                Assert.Equal("success", Post(B, add));
                Assert.Equal("求购无缝钢管|现货/标准品|物流|公开，所有人可见|2027-01-30|一个月内|浙江|包邮|||尽快|0",
                    Post(B, new Dictionary<string, string> { { "method", "getInquiry" }, { "id", id } }));
                // The product name comes back HTML-encoded.
                Assert.Contains("value=\"无缝钢管&lt;b&gt;\"", Post(B, new Dictionary<string, string> { { "method", "getInquiryProduct" }, { "id", id } }));
            }
            finally
            {
                // id ?? "" makes these deletes match nothing when the inquiry was never added.
                Site.Scalar("delete from b2b_inquirydetail where inquiryid = @p0", id ?? "");
                Site.Scalar("delete from b2b_inquiry where id = @p0", id ?? "");
                if (ownShop)
                {
                    // Removes the shop row and member that appeared for this cid during the test.
                    Site.Scalar("delete from pu_member where cid in (select id from companyitem where nestcid = @p0)", cid);
                    Site.Scalar("delete from companyitem where nestcid = @p0", cid);
                }
                if (ownItem)
                {
                    Site.Scalar("delete from companyitem where id = @p0", cid);
                }
            }
        }
    }
}
