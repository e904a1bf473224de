/*
 * Tests the admin login page, the redirects for requests without a session, and the logged-in
 * shell pages. Each test uses its own client from Site.Client or Site.LoggedIn. After a successful
 * CheckLoginData call, the same client can open desktop.aspx, which shows that the client keeps
 * the session across requests. AJAX methods are called through Site.Ajax by server class name and
 * method name, and their "value" field is compared with the codes the page returns.
 */
using System;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>The login page (licence check, captcha, password), the pages without a session, and the admin shell.</summary>
    public class LoginAndShellTests
    {
        /// <summary>
        /// The server class that Site.Ajax addresses for the login page's AJAX methods.
        /// </summary>
        private const string Login = "nest.admin.pages.css.Tow_pages.LoginfrmCube";

        /// <summary>
        /// Returns the raw response without reading its body, so callers can assert on the status
        /// and Location; the asserted 302s show that these clients do not follow redirects.
        /// </summary>
        private static HttpResponseMessage Open(HttpClient client, string path)
        {
            return client.GetAsync(path).Result;
        }

        [Fact]
        public void LoginPageSendsAnUnregisteredSerialToRegister()
        {
            // Adds serial rows that pair each company's xuleihao with cid 7; with this pairing the
            // test expects the login page to redirect to register.aspx and to reset the company's
            // cid to 0, which the last assertion checks.
            Site.Scalar("insert into serial (xlh, cid) select xuleihao, 7 from company");
            using (HttpClient client = Site.Client())
            {
                HttpResponseMessage resp = Open(client, "/pages/css/Tow_pages/LoginfrmCube.aspx");
                Assert.Equal(HttpStatusCode.Found, resp.StatusCode);
                Assert.EndsWith("/pages/css/Tow_pages/register.aspx", resp.Headers.Location.ToString());
                Assert.Contains("尚未注册", client.GetStringAsync("/pages/css/Tow_pages/register.aspx").Result);
                // While the serial is unregistered, indexforrecommend.aspx also redirects to
                // register.aspx.
                Assert.EndsWith("register.aspx", Open(client, "/pages/css/Tow_pages/indexforrecommend.aspx").Headers.Location.ToString());
            }
            Assert.Equal(0, Convert.ToInt32(Site.Scalar("select cid from company order by id limit 1")));
        }

        [Fact]
        public void LoginChecksCaptchaThenPassword()
        {
            using (HttpClient client = Site.Client())
            {
                Assert.Equal("image/png", Open(client, "/pages/css/Tow_pages/ValidateCode.aspx").Content.Headers.ContentType.MediaType);
                // With a wrong captcha ("1"), DoLoginEvent returns 2 even though the password is
                // correct, so the code is checked before the password.
                JObject wrongCode = Site.Ajax(Login, "DoLoginEvent", new { UserID = "admin", Password = "nestcms", valationNo = "1" }, client);
                Assert.Equal(2, (int)wrongCode["value"]);
                JObject wrongPassword = Site.Ajax(Login, "CheckLoginData", new { UserID = "admin", Password = "wrong" }, client);
                Assert.Equal(-1, (int)wrongPassword["value"]);
                // "Admin" with the right password is also rejected with -1, so the user id
                // comparison is case-sensitive.
                Assert.Equal(-1, (int)Site.Ajax(Login, "CheckLoginData", new { UserID = "Admin", Password = "nestcms" }, client)["value"]);
                // The failed attempts must not create a session, so desktop.aspx still redirects.
                Assert.Equal(HttpStatusCode.Found, Open(client, "/pages/User/desktop.aspx").StatusCode);
                Assert.Equal(1, (int)Site.Ajax(Login, "CheckLoginData", new { UserID = "admin", Password = "nestcms" }, client)["value"]);
                Assert.Equal(HttpStatusCode.OK, Open(client, "/pages/User/desktop.aspx").StatusCode);
                // Once logged in, opening the login page again redirects to MainMenu.aspx instead
                // of showing the form.
                Assert.EndsWith("MainMenu.aspx", Open(client, "/pages/css/Tow_pages/LoginfrmCube.aspx").Headers.Location.ToString());
            }
        }

        [Fact]
        public void PagesWithoutASessionLeadToTheLoginPage()
        {
            using (HttpClient client = Site.Client())
            {
                foreach (string path in new[] { "/pages/index.aspx", "/pages/reset.aspx", "/pages/Top.aspx", "/pages/User/desktop.aspx" })
                {
                    HttpResponseMessage resp = Open(client, path);
                    Assert.Equal(HttpStatusCode.Found, resp.StatusCode);
                    string next = resp.Headers.Location.ToString();
                    // Some pages redirect to an intermediate page rather than straight to the
                    // login page; one extra request follows that hop and requires it to end at
                    // LoginfrmCube.aspx.
                    if (!next.EndsWith("LoginfrmCube.aspx"))
                    {
                        Assert.EndsWith("/pages/css/Tow_pages/LoginfrmCube.aspx", Open(client, next).Headers.Location.ToString());
                    }
                }
                // modi_pw.aspx answers 200 with a script that moves the top window to
                // /pages/index.aspx, so only the body shows that it refused to render the password
                // form.
                string page = client.GetStringAsync("/pages/User/modi_pw.aspx").Result;
                Assert.Contains("window.top.location.href='/pages/index.aspx'", page);
                Assert.DoesNotContain("<form", page);
            }
        }

        [Fact]
        public void ShellShowsMenuTopBarAndServicePanel()
        {
            using (HttpClient client = Site.LoggedIn())
            {
                string menu = client.GetStringAsync("/pages/css/Tow_pages/MainMenu.aspx").Result;
                Assert.Contains("/pages/User/desktop.aspx", menu);
                Assert.Contains("toptree.aspx", menu);
                Assert.Contains("MainMenu.aspx", client.GetStringAsync("/pages/css/Tow_pages/toptree.aspx").Result);
                string top = client.GetStringAsync("/pages/Top.aspx").Result;
                Assert.Contains("<span id=\"uname\">admin</span>", top);
                // The top bar must embed the user name and the ajaxpro script path for the Top
                // class, which the Searchzzfw call below goes through.
                Assert.Contains("/ajaxpro/nest.admin.pages.Top,nest.admin.ashx", top);
                Assert.Contains("<a href=\"http://menu.cms-vendor.example\"", top);
                // For a logged-in session, indexforrecommend.aspx redirects to a page that must
                // offer the entry into the admin back end.
                string next = Open(client, "/pages/css/Tow_pages/indexforrecommend.aspx").Headers.Location.ToString();
                Assert.Contains("进入管理后台", client.GetStringAsync(next).Result);
                JObject panel = Site.Ajax("nest.admin.pages.Top", "Searchzzfw", new { }, client);
                Assert.Null(panel["error"]);
                // When the panel request fails, Searchzzfw still returns an empty string and no
                // error field.
                Assert.Equal("", (string)panel["value"]);
                // the panel's host is a placeholder: the method reaches it (with its session) and logs the failed post
                string log = System.IO.File.ReadAllText(System.IO.Path.Combine(Site.Src, "logs", DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
                // The log file is named by today's date; LastIndexOf picks the most recent
                // "zzfw读取异常" entry, and HttpHelper.HttpPost must appear after it. If the marker is
                // missing, LastIndexOf returns -1 and Substring throws, which fails the test.
                Assert.Contains("HttpHelper.HttpPost", log.Substring(log.LastIndexOf("zzfw读取异常")));
            }
        }
    }
}
