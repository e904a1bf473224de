/*
 * Drives the running site's upload pages, keyword tag pages and word-check handlers through Site,
 * checking each answer's text together with its effect on the database and on files under
 * Site.Src. Most tests fetch a page once and post its hidden fields back several times, sometimes
 * to changed URLs. Files and rows the tests create are mostly removed again, and ttag.txt is
 * emptied in finally blocks. xUnit runs the tests of one collection one at a time, so classes
 * sharing "site files" do not touch those files at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>The upload pages under /Comm, the keyword tags under /pages/TKey and the sensitive-word handlers.</summary>
    [Collection("site files")]
    public class UploadsAndTagsTests
    {
        /// <summary>
        /// The upload page echoes its query into hidden fields. UploadImage records one attachment
        /// row per product and slot, and btnDel marks that row deleted.
        /// </summary>
        [Fact]
        public void PictureSlotIsRecordedAndDeleted()
        {
            int pid = Convert.ToInt32(Site.Scalar("insert into products (productname) values ('图片产品') returning id"));
            using (HttpClient admin = Site.LoggedIn())
            {
                string url = "/Comm/UploadPic.aspx?proID=" + pid + "&picNum=2&picName=img2";
                string page = admin.GetStringAsync(url).Result;
                Assert.Contains("id=\"hdProID\" type=\"hidden\" value=\"" + pid + "\"", page);
                Assert.Contains("id=\"hdPicName\" type=\"hidden\" value=\"img2\"", page);

                Assert.Equal("1", (string)Site.Ajax("nest.admin.Comm.UploadPic", "UploadImage", new { filename = "a.jpg", proID = pid.ToString(), picNum = "2", picName = "img2" }, admin)["value"]);
                Assert.Equal("1", (string)Site.Ajax("nest.admin.Comm.UploadPic", "UploadImage", new { filename = "b.png", proID = pid.ToString(), picNum = "2", picName = "img2" }, admin)["value"]);
                // Two uploads to slot 2 leave the later file: name b.png, extension png without a
                // dot, and the slot number 2 in remark.
                Assert.Equal("b.png png 2", Site.Scalar("select attachname || ' ' || attachext || ' ' || remark from attachment where reftableid = @p0 and isdel = 0", pid));
                // count(*) comes back as a long; one row after both uploads shows the second
                // replaced the first.
                Assert.Equal(1L, Site.Scalar("select count(*) from attachment where reftableid = @p0", pid));

                // The hidden fields of the fetched page are posted back with btnDel. The answer is
                // a script that alerts and resets the parent form's image named by picName.
                string deleted = Site.Postback(admin, url, new { btnDel = "x" }, page);
                Assert.Contains("alert('图片删除成功!');parent.document.form1['img2'].src='../images/show1.gif'", deleted);
                // Deletion sets isdel to 1 and keeps the row, so deleting the same slot again
                // finds nothing to delete.
                Assert.Equal(1, Site.Scalar("select isdel from attachment where reftableid = @p0", pid));
                Assert.Contains("alert('没有图片可以删除!')", Site.Postback(admin, url, new { btnDel = "x" }, page));

                // 名称带引号: 原样登记; 图片名在脚本里转义
                Assert.Equal("1", (string)Site.Ajax("nest.admin.Comm.UploadPic", "UploadImage", new { filename = "o\"neil.jpg", proID = pid.ToString(), picNum = "3", picName = "img'3" }, admin)["value"]);
                Assert.Equal("o\"neil.jpg", Site.Scalar("select attachname from attachment where reftableid = @p0 and remark = '3'", pid));
                url = "/Comm/UploadPic.aspx?proID=" + pid + "&picNum=3&picName=img'3";
                Assert.Contains("parent.document.form1['img\\u00273'].src=", Site.Postback(admin, url, new { btnDel = "x" }, admin.GetStringAsync(url).Result));

                // 新产品 (proID=0) 的图片也登记
                string fresh = "new" + pid + ".jpg";
                Assert.Equal("1", (string)Site.Ajax("nest.admin.Comm.UploadPic", "UploadImage", new { filename = fresh, proID = "0", picNum = "1", picName = "img1" }, admin)["value"]);
                // The name carries pid, so the count matches only this run's row under reftableid
                // 0.
                Assert.Equal(1L, Site.Scalar("select count(*) from attachment where reftableid = 0 and attachname = @p0", fresh));
            }
        }

        /// <summary>
        /// UploadFiles.aspx allows extensions and a size limit per type and saves into the folder
        /// given by path. It sends the saved name back in a script that fills the parent's path
        /// control. No login is used.
        /// </summary>
        [Fact]
        public void UploadRulesCheckTypeAndSizeByKind()
        {
            using (HttpClient client = Site.Client())
            {
                string url = "/Comm/UploadFiles.aspx?type=productpic&path=/uploads/cp/";
                string page = client.GetStringAsync(url).Result;
                // The lambda captures the url variable itself, so later reassignments send the
                // first page's hidden fields to the new address.
                Func<string, int, string> upload = (name, size) => Site.Postback(client, url, new { inputSubmit = "x" }, page, fileField: "File1", fileName: name, file: new byte[size]);
                Assert.Contains("对不起,文件必须为.jpg、.png或.gif类型!", upload("a.txt", 10));
                // The productpic limit sits at exactly 307200 bytes (300 × 1024): one byte more is
                // refused, and that size itself is accepted.
                Assert.Contains("大小不超过300KB!", upload("a.jpg", 307201));
                string ok = upload("a.jpg", 307200);
                // The saved name is digits plus the original extension, read from the script that
                // fills the parent's txtPath.
                string saved = Regex.Match(ok, "\\['txtPath'\\]\\.value='([0-9]+\\.jpg)'").Groups[1].Value;
                // 紧接着的第二个文件另取一名, 不覆盖第一个
                string next = Regex.Match(upload("b.jpg", 10), "\\['txtPath'\\]\\.value='([0-9]+\\.jpg)'").Groups[1].Value;
                Assert.NotEqual(saved, next);
                // The file lands under Site.Src plus the path query, at its full length.
                Assert.Equal(307200, new FileInfo(Path.Combine(Site.Src, "uploads", "cp", saved)).Length);
                File.Delete(Path.Combine(Site.Src, "uploads", "cp", saved));
                File.Delete(Path.Combine(Site.Src, "uploads", "cp", next));

                // 只存入站点的上传目录; 父页面的控件名在脚本里转义
                url = "/Comm/UploadFiles.aspx?type=banner&path=/template/upload/";
                // A path outside the uploads folders gets no success message, and no folder is
                // created.
                Assert.DoesNotContain("上传成功", upload("a.txt", 10));
                Assert.False(Directory.Exists(Path.Combine(Site.Src, "template", "upload")));
                url = "/Comm/UploadFiles.aspx?type=banner&path=/uploads/cp/&pathCname=txt'Path&imgCname=typeimg";
                Match named = Regex.Match(upload("a.txt", 10), "\\['txt\\\\u0027Path'\\]\\.value='([0-9]+\\.txt)'");
                Assert.True(named.Success);
                File.Delete(Path.Combine(Site.Src, "uploads", "cp", named.Groups[1].Value));

                url = "/Comm/UploadFiles.aspx?type=companylogo&path=/uploads/cp/";
                // Same boundary pattern: 102401 bytes is one over companylogo's 100KB, and 3145729
                // is one over banner's 3 × 1048576. Further down, dfiletype refuses .gif and
                // banner refuses .exe.
                Assert.Contains("大小不超过100KB!", upload("a.png", 102401));
                url = "/Comm/UploadFiles.aspx?type=dfiletype&path=/uploads/download/";
                Assert.Contains("对不起,文件必须为.txt,.pdf,.jpg等文件类型!", upload("a.gif", 10));
                url = "/Comm/UploadFiles.aspx?type=banner&path=/uploads/cp/";
                Assert.Contains("大小不能超过3M!", upload("a.swf", 3145729));
                Assert.Contains("对不起,请选择正确的文件格式!", upload("a.exe", 10));
            }
        }

        /// <summary>
        /// An upload to /uploads/download/ answers a link to the saved name. With ID and fileName
        /// in the query, btnFileDelete removes the file, drops the link and empties that fileinfo
        /// row's path.
        /// </summary>
        [Fact]
        public void DownloadFileIsUploadedAndDeleted()
        {
            string folder = Path.Combine(Site.Src, "uploads", "download");
            using (HttpClient client = Site.Client())
            {
                string url = "/Comm/UploadFiles.aspx?type=dfiletype&path=/uploads/download/";
                string page = client.GetStringAsync(url).Result;
                string answer = Site.Postback(client, url, new { inputSubmit = "x" }, page, fileField: "File1", fileName: "readme.pdf", file: Encoding.ASCII.GetBytes("%PDF"));
                string name = Regex.Match(answer, "href=\"/uploads/download/([0-9]+\\.pdf)\"").Groups[1].Value;
                Assert.Contains("alert('上传成功！')", answer);
                Assert.Equal("%PDF", File.ReadAllText(Path.Combine(folder, name)));

                // 文件记录 (FileInfo) 的下载文件: 删除时清空它的 Path
                int id = Convert.ToInt32(Site.Scalar("insert into fileinfo (path) values (@p0) returning id", name));
                url = "/Comm/UploadFiles.aspx?type=dfiletype&path=/uploads/download/&ID=" + id + "&fileName=" + name;
                page = client.GetStringAsync(url).Result;
                Assert.Contains("href=\"/uploads/download/" + name + "\"", page);
                // fileField is given without a file, so the delete button goes in a multipart post
                // with an empty file part, as the form sends it.
                string deleted = Site.Postback(client, url, new { btnFileDelete = "x" }, page, fileField: "File1");
                Assert.Contains("alert('删除成功！')", deleted);
                Assert.DoesNotContain("id=\"hladdr\"", deleted);
                Assert.False(File.Exists(Path.Combine(folder, name)));
                // The path becomes an empty string, not null.
                Assert.Equal("", Site.Scalar("select path from fileinfo where id = @p0", id));

                // 没有 path: 存入站点自己的上传目录 /bjk/upload/, 用原文件名
                string own = Path.Combine(Site.Src, "bjk", "upload", name + ".txt");
                // With an empty path the upload goes to /bjk/upload/ and keeps the uploaded name.
                // The hidden fields come from the page fetched before the deletion.
                answer = Site.Postback(client, "/Comm/UploadFiles.aspx?path=", new { inputSubmit = "x" }, page, fileField: "File1", fileName: name + ".txt", file: Encoding.ASCII.GetBytes("bjk"));
                Assert.Contains("alert('上传成功！')", answer);
                Assert.Equal("bjk", File.ReadAllText(own));
                File.Delete(own);
            }
        }

        /// <summary>
        /// NestUp.aspx stores attachments in a folder named after the logged-in user (admin here).
        /// It answers a script that passes 'name,url' to window.opener.addattch.
        /// </summary>
        [Fact]
        public void AttachmentGoesToThePictureServiceUnderTheLoggedInUser()
        {
            // The test expects the file named in the returned /vendor/ URL to appear in this stubs
            // folder beside src.
            string store = Path.Combine(Path.GetDirectoryName(Site.Src), "stubs", "vendor", "UploadFiles", "CmsAttch", "admin");
            using (HttpClient admin = Site.LoggedIn())
            {
                string page = admin.GetStringAsync("/Comm/NestUp.aspx").Result;
                Func<string, byte[], string> upload = (name, data) => Site.Postback(admin, "/Comm/NestUp.aspx", new { btnUpload = "x" }, page, fileField: "FileUpload1", fileName: name, file: data);
                Assert.Contains("alert('文件格式不正确！')", upload("a.exe", new byte[10]));
                // 2048001 bytes is refused with the 0-2M message.
                Assert.Contains("alert('文件大小必须在0-2M！')", upload("a.pdf", new byte[2048001]));

                string answer = upload("price.xls", Encoding.ASCII.GetBytes("xls"));
                // The URL is absolute, built on Site.Root, and the stored name is digits plus
                // .xls.
                Match m = Regex.Match(answer, "window.opener.addattch\\('price.xls," + Site.Root + "/vendor/UploadFiles/CmsAttch/admin/([0-9]+\\.xls)'\\)");
                Assert.True(m.Success, answer);
                string file = Path.Combine(store, m.Groups[1].Value);
                Assert.Equal("xls", File.ReadAllText(file));
                File.Delete(file);

                // 原文件名在脚本里转义
                m = Regex.Match(upload("o'neil.xls", Encoding.ASCII.GetBytes("xls")), "addattch\\('o\\\\u0027neil.xls,[^']*/([0-9]+\\.xls)'\\)");
                Assert.True(m.Success);
                File.Delete(Path.Combine(store, m.Groups[1].Value));
            }
        }

        /// <summary>
        /// ttag.txt holds the tags in GB2312 on one line, each followed by '|'. The search keeps
        /// tags containing its text, a row's delete link removes that tag, and btndel removes every
        /// checked one.
        /// </summary>
        [Fact]
        public void KeywordTagsAreListedSearchedAndDeleted()
        {
            string file = Path.Combine(Site.Src, "pages", "TKey", "ttag.txt");
            Encoding gb = Encoding.GetEncoding("GB2312");
            try
            {
                File.WriteAllText(file, "铝材|钢材|铜材|不锈钢|", gb);
                using (HttpClient client = Site.Client())
                {
                    const string url = "/pages/TKey/tTaglist.aspx";
                    string page = client.GetStringAsync(url).Result;
                    Assert.Contains(">不锈钢</span>", page);
                    Assert.Contains("总共4条，共1页，当前第1页", page);

                    // Matching is by substring: 钢 finds 钢材 and 不锈钢 but not 铝材, so the total is 2.
                    string found = Site.Postback(client, url, new { txtkeyiden = "钢", btnsearch = "x" }, page);
                    Assert.Contains(">钢材</span>", found);
                    Assert.Contains(">不锈钢</span>", found);
                    Assert.DoesNotContain(">铝材</span>", found);
                    Assert.Contains("总共2条", found);

                    // 删除一条: 行的删除链接 (铝材是第一行)
                    page = client.GetStringAsync(url).Result;
                    // Takes the first lkbtnDel postback target in the page, the first row's; the
                    // HTML-encoded quotes (&#39;) bound the name.
                    string link = Regex.Match(page, "__doPostBack\\(&#39;([^&]+lkbtnDel)&#39;").Groups[1].Value;
                    // With no fields, only the hidden fields, the event target and an empty
                    // argument are posted, as a clicked link does.
                    page = Site.Postback(client, url, null, page, link);
                    Assert.Equal("钢材|铜材|不锈钢|", File.ReadAllText(file, gb));

                    // 删除选中: 铜材、不锈钢
                    Dictionary<string, string> check = new Dictionary<string, string> { { "btndel", "x" } };
                    // Checkbox names are found by the row text after them, and checked boxes post
                    // "on". A count of 3 is the button plus two boxes, which shows both rows
                    // matched.
                    foreach (Match row in Regex.Matches(page, "name=\"([^\"]+CheckBoxDel)\" /></td><td><span[^>]*>(铜材|不锈钢)</span>"))
                    {
                        check[row.Groups[1].Value] = "on";
                    }
                    Assert.Equal(3, check.Count);
                    string left = Site.Postback(client, url, check, page);
                    Assert.Equal("钢材|", File.ReadAllText(file, gb));
                    Assert.Contains("总共1条", left);
                }
            }
            finally
            {
                // The file is emptied, not deleted.
                File.WriteAllText(file, "");
            }
        }

        /// <summary>
        /// SaveKeyName answers a code: 5 for an empty name, 1 for a new tag, 3 when the name
        /// already exists, 2 for a rename. The tag being edited is set by that client's last GET of
        /// tTagedit.aspx, and an empty id means a new tag.
        /// </summary>
        [Fact]
        public void TagEditAnswersItsCodes()
        {
            string file = Path.Combine(Site.Src, "pages", "TKey", "ttag.txt");
            Encoding gb = Encoding.GetEncoding("GB2312");
            const string Tag = "nest.admin.pages.TKey.tTagedit";
            try
            {
                File.WriteAllText(file, "", gb);
                using (HttpClient client = Site.Client())
                {
                    client.GetStringAsync("/pages/TKey/tTagedit.aspx?id=").Wait();
                    Assert.Equal("5", (string)Site.Ajax(Tag, "SaveKeyName", new { keyname = "" }, client)["value"]);
                    // Surrounding spaces are trimmed, and new tags are appended, giving 铝材|钢材|
                    // below.
                    Assert.Equal("1", (string)Site.Ajax(Tag, "SaveKeyName", new { keyname = " 铝材 " }, client)["value"]);
                    client.GetStringAsync("/pages/TKey/tTagedit.aspx?id=").Wait();
                    Assert.Equal("1", (string)Site.Ajax(Tag, "SaveKeyName", new { keyname = "钢材" }, client)["value"]);
                    client.GetStringAsync("/pages/TKey/tTagedit.aspx?id=").Wait();
                    Assert.Equal("3", (string)Site.Ajax(Tag, "SaveKeyName", new { keyname = "铝材" }, client)["value"]);
                    Assert.Equal("铝材|钢材|", File.ReadAllText(file, gb));

                    // 修改第二个 (id=1): 新名写在最前
                    Assert.Contains("value=\"钢材\"", client.GetStringAsync("/pages/TKey/tTagedit.aspx?id=1").Result);
                    // Ids are zero-based, so id 1 is 钢材. Saving its own unchanged name still
                    // answers 3. A new name answers 2, replaces the tag and moves it to the front:
                    // 铝材|钢材| becomes 铜材|铝材|.
                    Assert.Equal("3", (string)Site.Ajax(Tag, "SaveKeyName", new { keyname = "钢材" }, client)["value"]);
                    Assert.Equal("2", (string)Site.Ajax(Tag, "SaveKeyName", new { keyname = "铜材" }, client)["value"]);
                    Assert.Equal("铜材|铝材|", File.ReadAllText(file, gb));

                    // 另一位管理员随后打开另一个关键词 (id=0): 这里保存的仍是自己打开的 id=1
                    client.GetStringAsync("/pages/TKey/tTagedit.aspx?id=1").Wait();
                    using (HttpClient other = Site.Client())
                    {
                        other.GetStringAsync("/pages/TKey/tTagedit.aspx?id=0").Wait();
                    }
                    // Id 1 is now 铝材. The other client's GET went to its own session, so 铁材
                    // replaces 铝材 and moves to the front.
                    Assert.Equal("2", (string)Site.Ajax(Tag, "SaveKeyName", new { keyname = "铁材" }, client)["value"]);
                    Assert.Equal("铁材|铜材|", File.ReadAllText(file, gb));
                }
            }
            finally
            {
                File.WriteAllText(file, "");
            }
        }

        /// <summary>
        /// Both handlers answer {status, info}: error with the matched word, or ok with an empty
        /// info. checkapp answers whether uploads/android.apk exists.
        /// </summary>
        [Fact]
        public void SensitiveWordsAndAppPackagesAreChecked()
        {
            string apk = Path.Combine(Site.Src, "uploads", "android.apk");
            using (HttpClient client = Site.Client())
            {
                // SetProContents 对内容解码, CheckApp 直接用
                string text = Uri.EscapeDataString(Uri.EscapeDataString("本店代开发票"));
                Assert.Equal("{\"status\":\"error\",\"info\":\"代开发票\"}", client.GetStringAsync("/pages/ashx/SetProContents.ashx?flag=CheckMGKeyWords&content=" + text).Result);
                Assert.Equal("{\"status\":\"ok\",\"info\":\"\"}", client.GetStringAsync("/pages/ashx/SetProContents.ashx?flag=CheckMGKeyWords&content=" + Uri.EscapeDataString("不锈钢管")).Result);
                Assert.Equal("{\"status\":\"error\",\"info\":\"赌博\"}", client.GetStringAsync("/pages/ashx/CheckApp.ashx?flag=CheckMGKeyWords&content=" + Uri.EscapeDataString("网上赌博")).Result);
                Assert.Equal("{\"status\":\"ok\",\"info\":\"\"}", client.GetStringAsync("/pages/ashx/CheckApp.ashx?flag=CheckMGKeyWords&content=" + Uri.EscapeDataString("钢管")).Result);

                // Removed first, so the false case holds whatever an earlier run left; finally
                // removes it again.
                File.Delete(apk);
                Assert.Equal("false", client.GetStringAsync("/pages/ashx/CheckApp.ashx?flag=checkapp").Result);
                try
                {
                    File.WriteAllText(apk, "apk");
                    Assert.Equal("true", client.GetStringAsync("/pages/ashx/CheckApp.ashx?flag=checkapp").Result);
                }
                finally
                {
                    File.Delete(apk);
                }
            }
        }
    }
}
