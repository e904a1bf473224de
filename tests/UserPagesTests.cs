/*
 * These xUnit tests drive the site's pages under /pages/User over HTTP and check the HTML,
 * redirects and AjaxPro replies. They use the shared Site helper to seed the database, get
 * anonymous or logged-in clients, read redirect targets and call AjaxPro methods. Seeded values
 * get a random suffix so that repeated runs don't collide with earlier rows. The collection
 * attribute puts this class in the same xUnit collection as others sharing site files, so xUnit
 * won't run them in parallel while the desktop and weibo tests move, write or delete files on
 * disk.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>The pages under /pages/User, opened by a logged-in user.</summary>
    [Collection("site files")]
    public class UserPagesTests
    {
        /// <summary>
        /// These are the AjaxPro type names that Site.Ajax targets; the edit name matches the
        /// script path the edit page is asserted to include.
        /// </summary>
        private const string Edit = "nest.admin.pages.User.modi_pw_edit";
        private const string Weibo = "nest.admin.pages.User.weibo";

        [Fact]
        public void AdminSeesTheUserListAndOthersOnlyTheirOwnEdit()
        {
            // Six hex characters from a new Guid give a fresh username each run, so the insert
            // creates a new user instead of clashing with an earlier one.
            string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Site.Scalar("insert into users (username, pwd, isdel) values (@p0, 'pw1', 0)", name);
            // The id is read back because both the admin's list link and the user's redirect carry
            // it.
            int id = Convert.ToInt32(Site.Scalar("select id from users where username = @p0", name));
            using (HttpClient admin = Site.LoggedIn())
            {
                string list = admin.GetStringAsync("/pages/User/modi_pw.aspx").Result;
                Assert.Contains(">admin<", list);
                Assert.Contains("modi_pw_edit.aspx?id=" + id, list);
                Assert.Contains("共 ", list);
            }
            using (HttpClient user = Site.LoggedIn(name, "pw1"))
            {
                // A non-admin who opens the list is sent to their own edit page with
                // type=editpassword instead of seeing the list.
                Assert.EndsWith("modi_pw_edit.aspx?id=" + id + "&type=editpassword", Site.Location(user, "/pages/User/modi_pw.aspx"));
            }
        }

        [Fact]
        public void DesktopShowsDefaultPasswordPromptMessagesVersionAndUpdate()
        {
            // The newest company row's cid is used as the message's companyid, so the message
            // belongs to the site the desktop shows.
            int cid = Convert.ToInt32(Site.Scalar("select cid from company order by id desc limit 1"));
            string title = "已读消息" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Site.Scalar("insert into message (companyid, title, content, sendtype, isread) values (@p0, @p1, 'x', 0, 1)", cid, title);
            // The version name and service dates in this row are the text expected on the desktop
            // below.
            Site.Scalar("insert into orderinfo (xlh, tname, otime, endtime) values ('0000000000', '标准版', '2026-01-02', '2027-01-02')");
            using (HttpClient admin = Site.LoggedIn())
            {
                string page = admin.GetStringAsync("/pages/User/desktop.aspx").Result;
                Assert.Contains("欢迎您, admin", page);
                Assert.Contains("calshow()", page);
                Assert.Contains(title, page);
                Assert.Contains("版本: 标准版 服务期: 2026-01-02 至 2027-01-02", page);
                Assert.Contains("当前版本: 1.0.0 最新版本: 1.0.0", page);

                // the update server does not answer: the desktop still opens
                string version = Path.Combine(Site.Src, "..", "stubs", "vendor", "updateservice", "version.txt");
                // With version.txt moved away, the update stub gives no answer and the
                // latest-version field comes out empty. The finally block restores the file even
                // when the assertion fails, so later tests see the stub again.
                File.Move(version, version + ".off");
                try
                {
                    Assert.Contains("当前版本: 1.0.0 最新版本: </p>", admin.GetStringAsync("/pages/User/desktop.aspx").Result);
                }
                finally
                {
                    File.Move(version + ".off", version);
                }
            }
        }

        [Fact]
        public void MessageListShowsMessagesAndTheBoundMobile()
        {
            int cid = Convert.ToInt32(Site.Scalar("select cid from company order by id desc limit 1"));
            string title = "消息" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Site.Scalar("insert into message (companyid, title, content, sendtype) values (@p0, @p1, '内容', 0)", cid, title);
            // A row with sendtype 1 and an empty title carries only a mobile number, which the
            // list shows as the bound mobile.
            Site.Scalar("insert into message (companyid, title, content, sendtype, mobile) values (@p0, '', '', 1, '13800000000')", cid);
            using (HttpClient admin = Site.LoggedIn())
            {
                string page = admin.GetStringAsync("/pages/User/Messagelist.aspx").Result;
                Assert.Contains(title, page);
                Assert.Contains("绑定手机: 13800000000", page);
            }
        }

        [Fact]
        public void EditPageListsNamesAndChecksTheOldPassword()
        {
            using (HttpClient admin = Site.LoggedIn())
            {
                string page = admin.GetStringAsync("/pages/User/modi_pw_edit.aspx").Result;
                Assert.Contains("admin|", page);
                Assert.Contains("/ajaxpro/nest.admin.pages.User.modi_pw_edit,nest.admin.ashx", page);
                // AjaxPro wraps the return in a "value" field: CheckLoginData gives 0 for a wrong
                // password and 1 for the admin's real one.
                Assert.Equal(0, (int)Site.Ajax(Edit, "CheckLoginData", new { UserID = "admin", Password = "bad" }, admin)["value"]);
                Assert.Equal(1, (int)Site.Ajax(Edit, "CheckLoginData", new { UserID = "admin", Password = "nestcms" }, admin)["value"]);
                // the admin edits a user from the list without the old password; a user editing their own is asked for it
                Assert.Contains("id=\"oldrow\" style=\"display:none\"", admin.GetStringAsync("/pages/User/modi_pw_edit.aspx?id=1").Result);
                Assert.Contains("id=\"oldrow\">", admin.GetStringAsync("/pages/User/modi_pw_edit.aspx?id=1&type=editpassword").Result);
            }
        }

        [Fact]
        public void WeiboBindingIsReadAndRemoved()
        {
            string file = Path.Combine(Site.Src, "qyweibo");
            // Deleting first makes the test start with no binding, whatever earlier runs left
            // behind.
            File.Delete(file);
            using (HttpClient admin = Site.LoggedIn())
            {
                Assert.False((bool)Site.Ajax(Weibo, "checkuser", new { user = "me", pass = "pw" }, admin)["value"]);
                // With no binding file, getbinduser returns a null value.
                Assert.Equal(JTokenType.Null, Site.Ajax(Weibo, "getbinduser", new { }, admin)["value"].Type);
                // The written XML is the binding that both the page and getbinduser read; the
                // reply nests it as value.user[0].username.
                File.WriteAllText(file, "<NewDataSet><user><username>qiye</username></user></NewDataSet>");
                Assert.Contains("qiye", admin.GetStringAsync("/pages/User/weibo.aspx").Result);
                Assert.Equal("qiye", (string)Site.Ajax(Weibo, "getbinduser", new { }, admin)["value"]["user"][0]["username"]);
                // delbinduser returns true, and the binding file must be gone afterwards.
                Assert.True((bool)Site.Ajax(Weibo, "delbinduser", new { }, admin)["value"]);
                Assert.False(File.Exists(file));
            }
        }

        [Fact]
        public void ExcelSendsThePostedRankingAsADownload()
        {
            // This is a plain client from Site.Client(), not a logged-in one, so the Excel page is
            // reached without logging in.
            using (HttpClient client = Site.Client())
            {
                HttpContent form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "content", Uri.EscapeDataString("<table><tr><td id=spanhistory>排名 3</td></tr></table>") }
                });
                HttpResponseMessage resp = client.PostAsync("/pages/User/Excel.aspx?file=rank", form).Result;
                // The download name comes from the file query value with .htm added.
                Assert.Contains("filename=rank.htm", string.Join(",", resp.Content.Headers.GetValues("Content-Disposition")));
                string body = resp.Content.ReadAsStringAsync().Result;
                // The page adds an inline display:none style to the cell with id spanhistory and
                // leaves its text as it was.
                Assert.Contains("<td id=spanhistory style='display:none'>排名 3</td>", body);
            }
        }

        [Fact]
        public void ServicePagesRedirectToTheVendorWithTheSite()
        {
            using (HttpClient admin = Site.LoggedIn())
            {
                // The cid and xlh come from the newest company row, the same values the redirect
                // URLs are expected to carry.
                string cid = Convert.ToString(Site.Scalar("select cid from company order by id desc limit 1"));
                string xlh = Convert.ToString(Site.Scalar("select xuleihao from company order by id desc limit 1"));
                // StartsWith is used because the date parameter changes with each run; the keyword
                // and message redirects have no date, so they are compared in full.
                Assert.StartsWith("http://203.0.113.10/Cube_service/datacenter.aspx?cid=" + cid + "&date=", Site.Location(admin, "/pages/User/datacenter.aspx"));
                Assert.StartsWith("http://203.0.113.10/Cube_service/check.aspx?cid=" + cid + "&date=", Site.Location(admin, "/pages/User/check.aspx"));
                Assert.Equal("http://203.0.113.20:8002/Keyword.aspx?cid=" + cid + "&xlh=" + xlh, Site.Location(admin, "/pages/User/Keyword_two.aspx"));
                Assert.Equal("http://report.vendor-service.example/Cube_message/MessageList.aspx?cid=" + cid + "&xlh=" + xlh + "&cmstype=1", Site.Location(admin, "/pages/User/ReadMessageList.aspx"));
                Assert.Equal("http://report.vendor-service.example/Message/UnreadMessageList.aspx?cid=" + cid, Site.Location(admin, "/pages/User/UnreadMessageList.aspx"));
            }
        }
    }
}
