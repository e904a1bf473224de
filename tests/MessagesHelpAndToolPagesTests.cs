/*
 * Covers smaller pages and handlers: message push and delete, help texts cached in help.xml, the
 * desktop tip cookie, the call-centre pages and sign-on redirect, cross-origin upload, the 4G and
 * info redirects, and the WebForm1 tool page. Each test reaches the site through Site helpers,
 * using an anonymous client or one from Site.LoggedIn. Where the site is expected to change state,
 * the tests check the database through Site.Scalar or read files under Site.Src. Tests that change
 * rows, tables or files put them back in finally blocks or delete what they wrote.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>App messages, help texts, the desktop tip, the call-centre and 4G pages, and the tool page WebForm1.</summary>
    [Collection("site files")]
    public class MessagesHelpAndToolPagesTests
    {
        [Fact]
        public void MessageIsPushedToTheAppRecordedAndDeleted()
        {
            // Six hex characters from a new GUID make the text unique, so the lookups by message
            // content find only this run's rows.
            string text = "新品上市" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (HttpClient client = Site.Client())
            {
                // MsgSend answers "True" or "False" while MsgDel answers "true" or "false", so
                // each comparison has to match the handler's own casing.
                Assert.Equal("True", Site.Postback(client, "/pages/ashx/MsgSend.ashx", new { sendInfo = text }, ""));
                Assert.Equal("MobileRubik", Site.Scalar("select appname from pushlog where message = @p0", text));
                int id = Convert.ToInt32(Site.Scalar("select id from message where content = @p0 and sendtype = 1", text));
                // The stored message must carry the companyname of the company row with the
                // highest id.
                Assert.Equal(Site.Scalar("select companyname from company order by id desc limit 1"), Site.Scalar("select companyname from message where id = @p0", id));
                Assert.Equal("true", Site.Postback(client, "/pages/ashx/MsgDel.ashx", new { id = id.ToString() }, ""));
                Assert.Null(Site.Scalar("select id from message where id = @p0", id));

                // companyid -1 marks the two rows this test inserts, so the count after deleting
                // them must be exactly zero.
                string a = Convert.ToString(Site.Scalar("insert into message (companyid, content, sendtype) values (-1, 'a', 1) returning id"));
                string b = Convert.ToString(Site.Scalar("insert into message (companyid, content, sendtype) values (-1, 'b', 1) returning id"));
                // idlist takes several ids separated by commas and deletes them in one request.
                Assert.Equal("true", Site.Postback(client, "/pages/ashx/MsgDel.ashx", new { idlist = a + "," + b }, ""));
                // count(*) comes back as a 64-bit value, hence 0L rather than 0.
                Assert.Equal(0L, Site.Scalar("select count(*) from message where companyid = -1"));

                // Posting without a form must fail in both handlers rather than throw.
                Assert.Equal("False", Site.Postback(client, "/pages/ashx/MsgSend.ashx", null, ""));
                Assert.Equal("false", Site.Postback(client, "/pages/ashx/MsgDel.ashx", null, ""));
            }
        }

        [Fact]
        public void HelpTextComesFromTheVendorAndIsKeptInHelpXml()
        {
            Assert.Equal("先建产品分类, 再在分类下添加产品; 推荐的产品显示在首页。", Site.Get("/pages/ashx/GetHelpInfo.ashx?keycode=products"));
            // An unknown keycode returns an empty body rather than an error.
            Assert.Equal("", Site.Get("/pages/ashx/GetHelpInfo.ashx?keycode=nokey"));
            // Fetching help also saves the entries to help.xml, including keys other than the one
            // requested.
            Assert.Contains("<keycode>companyinfo</keycode>", File.ReadAllText(Path.Combine(Site.Src, "help.xml")));
        }

        [Fact]
        public void HelpXmlTakesAnAmpersandAndKeepsItsEntriesWhileTheServiceFails()
        {
            string file = Path.Combine(Site.Src, "help.xml"), key = "size" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Rewrites the helpversion element of help.xml in place; the non-greedy .*? keeps each
            // match within a single element.
            Action<string> version = v => File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "<helpversion>.*?</helpversion>", "<helpversion>" + v + "</helpversion>"));
            // The keyname and memo contain "&" and "<", so the entry can only be read back
            // unchanged if writing help.xml escapes them.
            Site.Scalar("insert into cmshelp (menuname, keycode, keyname, memo) values ('工具', @p0, 'R&D <尺寸>', '长 < 10 & 宽')", key);
            try
            {
                Site.Get("/pages/ashx/GetHelpInfo.ashx?keycode=products");
                version("old");
                // The memo must come back exactly as stored in cmshelp, which shows the help data
                // survives being saved to and read from help.xml with the special characters
                // intact.
                Assert.Equal("长 < 10 & 宽", Site.Get("/pages/ashx/GetHelpInfo.ashx?keycode=" + key));
                version("old");
                // Renaming the table makes reads of cmshelp fail during the next request; the
                // inner finally restores the table even if that request throws.
                Site.Scalar("alter table cmshelp rename to cmshelp_off");
                try
                {
                    Site.Get("/pages/ashx/GetHelpInfo.ashx?keycode=" + key);
                }
                finally
                {
                    Site.Scalar("alter table cmshelp_off rename to cmshelp");
                }
                version("");
                // After the failed request and an emptied version, the key must still be served,
                // so the failure did not clear the entries already saved.
                Assert.Equal("长 < 10 & 宽", Site.Get("/pages/ashx/GetHelpInfo.ashx?keycode=" + key));
            }
            finally
            {
                // Removes the test row and resets the version, so later runs start from the same
                // help state.
                Site.Scalar("delete from cmshelp where keycode = @p0", key);
                version("old");
            }
        }

        [Fact]
        public void TipCookieHidesTheDesktopPrompt()
        {
            using (HttpClient admin = Site.LoggedIn())
            {
                // The leading "\n" matches only a line that starts with the calshow() call, not
                // other text that contains the name.
                Assert.Contains("\ncalshow()", admin.GetStringAsync("/pages/User/desktop.aspx").Result);
                HttpResponseMessage resp = admin.GetAsync("/pages/ashx/TipHandler.ashx").Result;
                Assert.Equal("true", resp.Content.ReadAsStringAsync().Result);
                // The handler sets the cookie nest=nest, and on the next request the desktop
                // leaves out the prompt call.
                Assert.StartsWith("nest=nest;", string.Join(",", resp.Headers.GetValues("Set-Cookie")));
                Assert.DoesNotContain("\ncalshow()", admin.GetStringAsync("/pages/User/desktop.aspx").Result);
            }
        }

        [Fact]
        public void CallCentrePagesShowTheCompanyToALoggedInUser()
        {
            string cid = Convert.ToString(Site.Scalar("select cid from company order by id desc limit 1"));
            // Without a session, the cid span is rendered empty.
            Assert.Contains("<span id=\"cid\"></span>", Site.Get("/pages/ZH400/UserDetailInfo.aspx?id=3"));
            using (HttpClient admin = Site.LoggedIn())
            {
                foreach (string page in new[] { "ChargeInfo", "ChargeInfoList", "UserDetailInfo" })
                {
                    Assert.Contains("<span id=\"cid\">" + cid + "</span>", admin.GetStringAsync("/pages/ZH400/" + page + ".aspx").Result);
                }
                Assert.Contains("<title>400 开通指南</title>", admin.GetStringAsync("/pages/ZH400/Guide.aspx").Result);
                Assert.Contains("<title>400 选号</title>", admin.GetStringAsync("/pages/ZH400/SelectNum.aspx").Result);
            }
        }

        [Fact]
        public void CallCentreSignOnSendsTheUserAndSiteEncrypted()
        {
            using (HttpClient anonymous = Site.Client())
            {
                // Without a session, username and cid are sent empty.
                Assert.Equal("http://www.callcenter.example/ZH400/ashx/Mechanism.ashx?username=&cid=", anonymous.GetAsync("/pages/ZH400/Mechanism.aspx").Result.Headers.Location.OriginalString);
            }
            using (HttpClient admin = Site.LoggedIn())
            {
                // decoded as the receiving server decodes a query ("+" is a space)
                string location = WebUtility.UrlDecode(admin.GetAsync("/pages/ZH400/Mechanism.aspx").Result.Headers.Location.OriginalString);
                // Captures both values up to the end of the location; a missing parameter makes
                // Success false, and the location is then shown in the failure message.
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(location, "username=([^&]+)&cid=(.+)$");
                Assert.True(m.Success, location);
                // Each value must be valid Base64 of exactly 128 bytes, the same length for the
                // user and the site even though their plain values differ in length.
                Assert.Equal(128, Convert.FromBase64String(m.Groups[1].Value).Length);
                Assert.Equal(128, Convert.FromBase64String(m.Groups[2].Value).Length);
            }
        }

        [Fact]
        public void CrossOriginUploadStoresTheFileOnThePictureService()
        {
            using (HttpClient client = Site.Client())
            {
                MultipartFormDataContent form = new MultipartFormDataContent();
                form.Add(new StringContent("pic"), "name");
                form.Add(new ByteArrayContent(Encoding.ASCII.GetBytes("GIF89a-data")), "pic", "a.gif");
                string url = client.PostAsync("/ashx/CrossOriginUploadFile.ashx", form).Result.Content.ReadAsStringAsync().Result;
                // Files are stored under a folder named by today's date, keep their extension, and
                // the returned URL must serve back exactly the uploaded bytes.
                Assert.Contains("/UploadFiles/inquiry/" + DateTime.Now.ToString("yyyyMMdd") + "/", url);
                Assert.EndsWith(".gif", url);
                Assert.Equal("GIF89a-data", client.GetStringAsync(url).Result);

                MultipartFormDataContent empty = new MultipartFormDataContent();
                empty.Add(new StringContent("pic"), "name");
                empty.Add(new ByteArrayContent(new byte[0]), "pic", "b.gif");
                // A zero-byte file is refused with "ToSmall".
                Assert.Equal("ToSmall", client.PostAsync("/ashx/CrossOriginUploadFile.ashx", empty).Result.Content.ReadAsStringAsync().Result);

                MultipartFormDataContent page = new MultipartFormDataContent();
                page.Add(new StringContent("pic"), "name");
                page.Add(new ByteArrayContent(Encoding.ASCII.GetBytes("<%= 1 %>")), "pic", "c.aspx");
                // A file with the .aspx extension is refused with "Error" even though its size is
                // fine.
                Assert.Equal("Error", client.PostAsync("/ashx/CrossOriginUploadFile.ashx", page).Result.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void FourGAndInfoPagesRedirectAndTheErrorPageShows()
        {
            using (HttpClient client = Site.Client())
            using (HttpClient admin = Site.LoggedIn())
            {
                Assert.Equal("http://demo.cms.example/4g/admin/index.aspx", Site.Location(client, "/pages/wap4g/index.aspx"));
                Assert.Equal("http://demo.cms.example/4g/admin/uploadfile.aspx", Site.Location(client, "/pages/wap4g/uploadfile.aspx"));
                string info = Convert.ToString(Site.Scalar("select max(id) from info"));
                // Without an id, Info.aspx redirects to the newest info row's id, and that page
                // then opens with 200.
                Assert.EndsWith("/pages/Info.aspx?id=" + info, Site.Location(admin, "/pages/Info.aspx"));
                Assert.Equal(HttpStatusCode.OK, admin.GetAsync("/pages/Info.aspx?id=" + info).Result.StatusCode);
                Assert.Contains("操作没有完成", client.GetStringAsync("/pages/AliData/ErrorPage.aspx").Result);
            }
        }

        [Fact]
        public void ToolPageEncryptsDecryptsAndWritesTestTxt()
        {
            string plain = "序列号 nest-2027";
            string file = Path.Combine(Site.Src, "test.txt");
            File.Delete(file);
            using (HttpClient client = Site.Client())
            {
                // btn2 encrypts txt1, and the page returns the cipher in txt2's value attribute;
                // HtmlDecode undoes the attribute encoding so the cipher can be posted back as it
                // is.
                string encrypted = Site.Postback(client, "/WebForm1.aspx", new { txt1 = plain, btn2 = "加密" });
                string cipher = WebUtility.HtmlDecode(Regex.Match(encrypted, "name=\"txt2\" id=\"txt2\" type=\"text\" value=\"([^\"]+)\"").Groups[1].Value);
                Assert.NotEqual(plain, cipher);
                // Posting the cipher with btn1 must return the original text in txt1, so the two
                // buttons must be exact inverses.
                Assert.Contains("name=\"txt1\" id=\"txt1\" type=\"text\" value=\"" + plain + "\"", Site.Postback(client, "/WebForm1.aspx", new { txt2 = cipher, btn1 = "解密" }));
                Site.Postback(client, "/WebForm1.aspx", new { btnTest = "写 test.txt" });
                // btnTest writes exactly "test" to test.txt in the site root, and the file is
                // deleted afterwards.
                Assert.Equal("test", File.ReadAllText(file));
                File.Delete(file);
            }
        }
    }
}
