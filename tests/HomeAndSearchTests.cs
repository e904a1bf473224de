/*
 * Drives the public home and search pages over HTTP and checks what they return against the
 * database and the files under Site.Src. The home tests delete or write generated files
 * (index.html, url.txt, cid.txt, murl.txt) before requesting Default.aspx, read back what the page
 * wrote, and remove their files in finally blocks. The search test inserts rows tagged with a
 * time-based word and then queries the search pages for that word. The "site files" collection
 * keeps xUnit from running this class in parallel with other classes that touch the same files.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>Default.aspx (home) and the public search pages, as a visitor opens them.</summary>
    [Collection("site files")]
    public class HomeAndSearchTests
    {
        /// <summary>
        /// Every path here is resolved against the site's own source root, so these deletes and
        /// writes change the files the running site reads.
        /// </summary>
        private static readonly string Src = Site.Src;

        [Fact]
        public void HomeServesTheGeneratedPageWithMobileMetaAndWritesDomainFiles()
        {
            // With no generated page and no domain files, the first request must take the "not
            // generated" branch and create cid.txt from scratch.
            string seoIndex = Path.Combine(Src, "pages", "seo", "index.html");
            string rootIndex = Path.Combine(Src, "index.html");
            File.Delete(seoIndex);
            File.Delete(rootIndex);
            File.Delete(Path.Combine(Src, "url.txt"));
            File.Delete(Path.Combine(Src, "cid.txt"));

            Assert.Contains("首页没有生成！", Site.Get("/Default.aspx"));
            string cid = Convert.ToString(Site.Scalar("select cid from company order by id limit 1"));
            Assert.Equal(cid, File.ReadAllText(Path.Combine(Src, "cid.txt")).Trim('\uFEFF'));
            // a month-old url.txt is written again with the company's (shorter) host, nothing left of the old one
            string urlTxt = Path.Combine(Src, "url.txt");
            // The old host is longer than the company's url, so if the page only overwrote the
            // first bytes, the leftover tail would make the Equal below fail.
            File.WriteAllText(urlTxt, "www.an-older-and-longer-host.example");
            File.SetLastWriteTime(urlTxt, DateTime.Now.AddDays(-40));
            Site.Get("/Default.aspx");
            Assert.Equal(Convert.ToString(Site.Scalar("select url from company order by id limit 1")), File.ReadAllText(urlTxt).Trim('\uFEFF'));

            // Once a root index.html exists, the page must serve it with a mobile-agent meta
            // placed right after the title, and move it from the root into pages/seo.
            File.WriteAllText(rootIndex, "<html><head><title>首页</title></head><body>generated home</body></html>");
            try
            {
                string html = Site.Get("/Default.aspx");
                Assert.Contains("generated home", html);
                Assert.Contains("<title>首页</title><meta http-equiv=\"mobile-agent\"", html);
                Assert.False(File.Exists(rootIndex));
                Assert.True(File.Exists(seoIndex));
                // Sending Host "localhost" checks that the served content does not depend on which
                // host name the request uses.
                HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Get, "/Default.aspx");
                req.Headers.Host = "localhost";
                Assert.Contains("generated home", Site.Client().SendAsync(req).Result.Content.ReadAsStringAsync().Result);
            }
            finally
            {
                File.Delete(seoIndex);
            }
        }

        [Fact]
        public void HomeSendsAMobileVisitorToTheMobileSite()
        {
            // The Android "Mobile" user agent makes the client count as mobile; while murl.txt is
            // absent, the redirect goes to the site's own /3g/ path.
            using (HttpClient client = Site.Client("Mozilla/5.0 (Linux; Android 10) Mobile Safari"))
            {
                Assert.EndsWith("/3g/", Site.Location(client, "/Default.aspx"));
                // murl.txt saved by an editor ends with a newline; many visitors open the home page at once
                string murl = Path.Combine(Src, "murl.txt");
                File.WriteAllText(murl, "m.site.example\n");
                try
                {
                    Assert.Equal("http://m.site.example", Site.Location(client, "/Default.aspx"));
                    // Sends 100 requests, 20 at a time, each from its own default client while
                    // murl.txt exists; every one must return 200, so concurrent reads of the file
                    // must not fail a request.
                    var codes = Enumerable.Range(0, 100).AsParallel().WithDegreeOfParallelism(20).Select(i => Site.Client().GetAsync("/Default.aspx").Result.StatusCode).ToList();
                    Assert.All(codes, c => Assert.Equal(HttpStatusCode.OK, c));
                }
                finally
                {
                    // Removed so later home requests fall back to the /3g/ redirect.
                    File.Delete(murl);
                }
            }
        }

        [Fact]
        public void SearchFindsProductsNewsAndAboutPagesAndCachesTheResult()
        {
            // Ticks % 100000 gives a suffix from 0 to 99999 (for example, ticks ending in 12345
            // give "搜索词12345"), so each run searches for a word earlier runs most likely did not
            // insert.
            string word = "搜索词" + DateTime.Now.Ticks % 100000;
            Site.Scalar("insert into products (productname, contents, path, isdel, typeid1, typeid2) values (@p0, 'sp1.html', 'a.jpg', 0, 0, 0)", "不锈钢" + word);
            // The same word on a row with isdel = 1 must be left out of the results.
            Site.Scalar("insert into products (productname, contents, path, isdel, typeid1, typeid2) values (@p0, 'sp2.html', 'b.jpg', 1, 0, 0)", "已删除" + word);
            Site.Scalar("insert into news (title, isdel) values (@p0, 0)", "新闻" + word);
            Site.Scalar("insert into gs_gkgg (title, isdel) values (@p0, 0)", "关于" + word);
            // max(id) read right after the insert is taken as the new news row's id, which the
            // result link must contain.
            int newsId = Convert.ToInt32(Site.Scalar("select max(id) from news"));

            string html = Site.Get("/Seach/index.aspx?k=" + Uri.EscapeDataString(word));
            Assert.Contains("href=\"/supply/sp1.html\"", html);
            Assert.DoesNotContain("已删除" + word, html);
            Assert.Contains("/news/" + newsId + ".html", html);
            Assert.Contains("关于" + word, html);
            // The first search also stores its result page as seach/Cache/<word>.html.
            Assert.True(File.Exists(Path.Combine(Src, "seach", "Cache", word + ".html")));

            Assert.Contains("不锈钢" + word, Site.Get("/Seach/Seach.aspx?k=" + Uri.EscapeDataString(word)));
            // EscapeDataString encodes "+" and "&" so they reach the page as keyword text rather
            // than query syntax; replacing &amp; lets the check pass whether or not the echoed
            // value is HTML-encoded.
            Assert.Contains("value=\"C++ & " + word + "\"", Site.Get("/Seach/Seach.aspx?k=" + Uri.EscapeDataString("C++ & " + word)).Replace("&amp;", "&"));
            // a specification without the category pair
            Site.Scalar("update products set spec = @p0 where productname = @p1", "规格" + word, "不锈钢" + word);
            // Only p3 is sent, so the product can only be found through its spec column.
            Assert.Contains("不锈钢" + word, Site.Get("/Seach/doSearch.aspx?p3=" + Uri.EscapeDataString("规格" + word)));
            // A word that matches nothing must not list this run's product.
            Assert.DoesNotContain("不锈钢" + word, Site.Get("/Seach/doSearch.aspx?k=" + Uri.EscapeDataString("没有这个词")));
        }
    }
}
