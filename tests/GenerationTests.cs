/*
 * Runs the static-page generator behind /pages/seo/Index_sc.aspx through a logged-in client. It
 * checks both the files written under src and the pages the site then serves. Each test opens a
 * SiteFiles that snapshots the file tree, then a Generator that sets the vendor approval for the
 * company's cid; most tests then create a Data that inserts tagged types, products and news.
 * Disposal runs in reverse: first the approval is restored, then every new file is deleted.
 * Generation works on the site data loaded when the page is opened, so gen.Open is called after
 * rows or settings files change and before any generation call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>Static page generation (/pages/seo/Index_sc.aspx) and the generator's rules.</summary>
    [Collection("site files")]
    public class GenerationTests
    {
        private static readonly string Src = Site.Src;

        /// <summary>
        /// The leading / is trimmed because Path.Combine drops Src when the second part is rooted.
        /// </summary>
        private static string Read(string path)
        {
            return File.ReadAllText(Path.Combine(Src, path.TrimStart('/')));
        }

        private static bool Exists(string path)
        {
            return File.Exists(Path.Combine(Src, path.TrimStart('/')));
        }

        [Fact]
        public void GenerationOpensOnlyForASiteTheVendorApproved()
        {
            // approve false sets state 0 for the company.
            using (SiteFiles files = new SiteFiles())
            using (Generator gen = new Generator(approve: false))
            {
                string page = gen.Client.GetStringAsync("/pages/seo/Index_sc.aspx").Result;
                // While unapproved, the page shows the refusal text and leaves out the generator's
                // AjaxPro script.
                Assert.Contains("该站点暂未通过审核，无法使用该功能！", page);
                Assert.DoesNotContain("/ajaxpro/nest.admin.pages.seo.Index_sc,nest.admin.ashx", page);
                // State 2 is refused as well, and only state 1 opens the page; the state is read
                // again on each request.
                gen.Approve(2);
                Assert.Contains("该站点暂未通过审核", gen.Client.GetStringAsync("/pages/seo/Index_sc.aspx").Result);
                gen.Approve(1);
                page = gen.Client.GetStringAsync("/pages/seo/Index_sc.aspx").Result;
                Assert.Contains("/ajaxpro/nest.admin.pages.seo.Index_sc,nest.admin.ashx", page);
                Assert.Contains("/ajaxpro/nest.admin.pages.PAGEENUM,nest.admin.ashx", page);
            }
        }

        [Fact]
        public void HomePageIsGeneratedFromTheTemplateAndServedByDefault()
        {
            using (SiteFiles files = new SiteFiles())
            using (Generator gen = new Generator())
            {
                // Created before Open so that the reload picks up the new rows.
                Data d = new Data();
                // The extra keywords are read as GB2312 lines and shown on the home page joined by
                // a space.
                File.WriteAllText(Path.Combine(Src, "extrakeywords.txt"), "深圳不锈钢管\r\n优质钢板\r\n", Encoding.GetEncoding("GB2312"));
                gen.Open();
                // The type lists come back as a table named Table.
                Assert.Contains(d.TopType, gen.Ajax("GetProductType", new { })["Table"].ToString());
                Assert.Contains(d.NewsType, gen.Ajax("GetNewsType", new { })["Table"].ToString());
                // Page 0 writes the home page, which /Default.aspx then serves.
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 0, isdel = false }));
                string html = Site.Get("/Default.aspx");
                Assert.Contains("<title>我的公司</title><meta http-equiv=\"mobile-agent\"", html);
                Assert.Contains("<a href=\"/" + d.TopContents + "/\">" + d.TopType + "</a>", html);
                Assert.Contains("<a href=\"/supply/" + d.ProductContents + "\">" + d.Product + "</a>", html);
                // Only the tagged Product is inserted with indextj = 1, and the other product
                // stays off the home page.
                Assert.DoesNotContain(d.OtherProduct, html);
                Assert.Contains("<a href=\"/news/" + d.NewsId + ".html\">" + d.News + "</a>", html);
                Assert.Contains("深圳不锈钢管 优质钢板", html);
                Assert.Contains("<a href=\"/supply/\">产品供应</a>", html);
                Assert.Contains("<link rel=\"canonical\" href=\"http://" + Site.Scalar("select url from company order by id desc limit 1") + "/\" />", html);
                string url = Convert.ToString(Site.Scalar("select url from company order by id desc limit 1"));
                Site.Scalar("update company set url = @p0 where id = (select max(id) from company)", "https://" + url);
                try
                {
                    gen.Open();
                    Assert.Equal("true", gen.Call("GeneratePage", new { page = 0, isdel = false }));
                    Assert.Contains("<link rel=\"canonical\" href=\"https://" + url + "/\" />", Site.Get("/Default.aspx"));
                }
                finally
                {
                    // The url is restored and the page reopened so that later tests see the
                    // original url.
                    Site.Scalar("update company set url = @p0 where id = (select max(id) from company)", url);
                    gen.Open();
                }
            }
        }

        [Fact]
        public void EachPageNumberWritesItsOwnSection()
        {
            using (SiteFiles files = new SiteFiles())
            using (Generator gen = new Generator())
            {
                Data d = new Data();
                string file = "dl" + d.Tag + ".pdf";
                // A download file row; page 4 links it under /uploads/download/.
                Site.Scalar("insert into fileinfo (path) values (@p0)", file);
                // A deleted top type with a live child: page 2 still writes the child at the top
                // level, as /ll plus the tag.
                object gone = Site.Scalar("insert into producttype (typename, contents, parentid, isdel) values ('旧类', 'jl', 0, 1) returning id");
                Site.Scalar("insert into producttype (typename, contents, parentid) values (@p0, @p1, @p2)", "留类" + d.Tag, "ll" + d.Tag, gone);
                gen.Open();
                // Page 1 writes the news list, each news type's list and each news detail page,
                // and nothing for products.
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 1, isdel = false }));
                Assert.Contains(d.News, Read("/news/index.html"));
                Assert.Contains(d.News, Read("/news/" + d.NewsContents + "/index.html"));
                Assert.Contains("<h1>" + d.News + "</h1>", Read("/news/" + d.NewsId + ".html"));
                Assert.False(Exists("/" + d.TopContents + "/index.html"));

                // Page 2 writes the product type folders only; the supply list and product pages
                // wait for page 3.
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 2, isdel = false }));
                Assert.Contains(d.Product, Read("/" + d.TopContents + "/index.html"));
                Assert.Contains(d.Product, Read("/" + d.TopContents + "/" + d.SubContents + "/index.html"));
                Assert.Contains("留类" + d.Tag, Read("/ll" + d.Tag + "/index.html"));
                Assert.False(Exists("/supply/index.html"));
                Assert.False(Exists("/supply/" + d.ProductContents));

                // Page 3 writes the supply list and product pages; a product with empty contents
                // is written as its id plus .html.
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 3, isdel = false }));
                Assert.Contains(d.Product, Read("/supply/index.html"));
                Assert.Contains("<h1>" + d.Product + "</h1>", Read("/supply/" + d.ProductContents));
                Assert.Contains("<h1>无类" + d.Tag + "</h1>", Read("/supply/" + d.LoneId + ".html"));

                Assert.Equal("true", gen.Call("GeneratePage", new { page = 4, isdel = false }));
                Assert.Contains("<a href=\"/uploads/download/" + file + "\">" + file + "</a>", Read("/download/index.html"));
                // Page 5 writes the buy section, with the company name in its title.
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 5, isdel = false }));
                Assert.Contains("<title>采购-我的公司</title>", Read("/buy/index.html"));

                // A number without a section answers a message instead of true.
                Assert.Contains("没有这个栏目", gen.Call("GeneratePage", new { page = 9, isdel = false }));
            }
        }

        [Fact]
        public void IsdelClearsTheSectionBeforeWritingIt()
        {
            using (SiteFiles files = new SiteFiles())
            using (Generator gen = new Generator())
            {
                Data d = new Data();
                gen.Open();
                Directory.CreateDirectory(Path.Combine(Src, "news"));
                // A stray file in the news folder: isdel false keeps it, while isdel true empties
                // the folder before writing, so only regenerated pages remain.
                File.WriteAllText(Path.Combine(Src, "news", "old.html"), "old");
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 1, isdel = false }));
                Assert.True(Exists("/news/old.html"));
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 1, isdel = true }));
                Assert.False(Exists("/news/old.html"));
                Assert.True(Exists("/news/" + d.NewsId + ".html"));
            }
        }

        [Fact]
        public void ByTypeWritesOnlyThatTypesListsAndPages()
        {
            using (SiteFiles files = new SiteFiles())
            using (Generator gen = new Generator())
            {
                Data d = new Data();
                gen.Open();
                // Writes only the given type's list pages and its products' pages; other types and
                // the supply list are left alone.
                Assert.Equal("true", gen.Call("GeneratePageByProduct", new { typeid = d.TopId }));
                Assert.Contains(d.Product, Read("/" + d.TopContents + "/index.html"));
                Assert.Contains(d.Product, Read("/" + d.TopContents + "/" + d.SubContents + "/index.html"));
                Assert.Contains("<h1>" + d.Product + "</h1>", Read("/supply/" + d.ProductContents));
                Assert.False(Exists("/" + d.OtherContents + "/index.html"));
                Assert.False(Exists("/supply/index.html"));

                // The news type's list and its news are written; the other news, of type 0, and
                // the news list are not.
                Assert.Equal("true", gen.Call("GeneratePageByNews", new { typeid = d.NewsTypeId }));
                Assert.Contains(d.News, Read("/news/" + d.NewsContents + "/index.html"));
                Assert.True(Exists("/news/" + d.NewsId + ".html"));
                Assert.False(Exists("/news/" + d.OtherNewsId + ".html"));
                Assert.False(Exists("/news/index.html"));

                Assert.Contains("没有这个产品分类", gen.Call("GeneratePageByProduct", new { typeid = 999999 }));
            }
        }

        [Fact]
        public void TitleAndModuleRulesRegionWordAndPageNamesFillThePages()
        {
            using (SiteFiles files = new SiteFiles())
            using (Generator gen = new Generator())
            {
                Data d = new Data();
                // Title rules fill {mainword1} with the company's first keyword and
                // {RelationWord1_2} with the second relation word of main word 1. {name} takes the
                // page's item name, and {city}{Cityword1} applies on city pages. Module rules are
                // rendered as paragraphs.
                File.WriteAllText(Path.Combine(Src, "pages", "seo", "SeoInfo.xml"),
                    "<SeoInfo><TitleRules><IndexRule>{mainword1}_{RelationWord1_2}-{companyname}</IndexRule><SupplyRule>{name}|{mainword1}</SupplyRule>" +
                    "<NewsRule>资讯:{name}</NewsRule><CityindexRule>{city}{Cityword1}</CityindexRule></TitleRules>" +
                    "<RelationWords><MainWord1><RelationWord>相关一</RelationWord><RelationWord>相关二</RelationWord></MainWord1></RelationWords>" +
                    "<CityWords><HotWord1>热词</HotWord1></CityWords>" +
                    "<ModuleRules><TopRule value=\"顶部 {mainword1}\" /><BottomRule value=\"底部 {name}\" /></ModuleRules></SeoInfo>");
                Directory.CreateDirectory(Path.Combine(Src, "product"));
                // product/c1.txt holds the city put in front of the company name, so the home
                // title ends in 深圳我的公司.
                File.WriteAllText(Path.Combine(Src, "product", "c1.txt"), "深圳");
                gen.Open();
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 0, isdel = false }));
                string home = Read("/index.html");
                Assert.Contains("<title>" + d.Keyword + "_相关二-深圳我的公司</title>", home);
                Assert.Contains("<p>顶部 " + d.Keyword + "</p>", home);
                // The home page has no item, so {name} is empty.
                Assert.Contains("<p>底部 </p>", home);
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 3, isdel = false }));
                Assert.Contains("<title>" + d.Product + "|" + d.Keyword + "</title>", Read("/supply/" + d.ProductContents));
                Assert.Contains("<p>底部 " + d.Product + "</p>", Read("/supply/" + d.ProductContents));
                // The supply list uses 产品供应 as its name.
                Assert.Contains("<title>产品供应|" + d.Keyword + "</title>", Read("/supply/index.html"));
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 1, isdel = false }));
                string news = Read("/news/" + d.NewsId + ".html");
                Assert.Contains("<title>资讯:" + d.News + "</title>", news);
                Assert.Matches("下一篇: <a href=\"/news/\\d+.html\">", news);
                Assert.Equal("true", gen.Call("GenerateCityAspxPage", new { page = 0 }));
                // The city comes from the query string, and {Cityword1} comes from HotWord1.
                Assert.Contains("<title>广州热词</title>", Site.Get("/city_index.aspx?city=" + Uri.EscapeDataString("广州")));
            }
        }

        [Fact]
        public void ProductPathStyleAndSeoLinksShapeTheProductPages()
        {
            using (SiteFiles files = new SiteFiles())
            using (Generator gen = new Generator())
            {
                Data d = new Data();
                gen.Open();
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 3, isdel = false }));
                string page = Read("/supply/" + d.ProductContents);
                // By default, a product page links to the home page with the keyword and to its
                // top type with the type name.
                Assert.Contains("<a href=\"/\">" + d.Keyword + "</a>", page);
                Assert.Contains("<a href=\"/" + d.TopContents + "/\">" + d.TopType + "</a>", page);

                // IsSeoLink.txt set to 0 removes the keyword link. ProPathEdit.txt set to 1 moves
                // each product page into a folder under its types, and page 2 writes those
                // folders.
                File.WriteAllText(Path.Combine(Src, "pages", "seo", "IsSeoLink.txt"), "0\r\n");
                File.WriteAllText(Path.Combine(Src, "pages", "seo", "ProPathEdit.txt"), "1");
                gen.Open();
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 2, isdel = false }));
                string dir = "/" + d.TopContents + "/" + d.SubContents + "/" + d.ProductContents + "/";
                Assert.Contains("<a href=\"" + dir + "\">" + d.Product + "</a>", Read("/" + d.TopContents + "/index.html"));
                page = Read(dir + "index.html");
                Assert.Contains("<h1>" + d.Product + "</h1>", page);
                Assert.DoesNotContain("<a href=\"/\">" + d.Keyword + "</a>", page);

                // isdel true on page 3 removes the old flat product file, while the product
                // without a category keeps its id page.
                Assert.Equal("true", gen.Call("GeneratePage", new { page = 3, isdel = true }));
                Assert.Contains("<h1>无类" + d.Tag + "</h1>", Read("/supply/" + d.LoneId + ".html"));
                Assert.False(Exists("/supply/" + d.ProductContents));
            }
        }

        [Fact]
        public void CityPagesShowTheVisitorsCityOrEachCity()
        {
            using (SiteFiles files = new SiteFiles())
            using (Generator gen = new Generator())
            {
                Data d = new Data();
                gen.Open();
                // Page 0 writes city_index.aspx, which puts the city from the query, HTML-encoded,
                // in front of the company name.
                Assert.Equal("true", gen.Call("GenerateCityAspxPage", new { page = 0 }));
                Assert.Contains("<h1>深圳我的公司</h1>", Site.Get("/city_index.aspx?city=" + Uri.EscapeDataString("深圳")));
                Assert.Contains("<h1>&lt;b&gt;我的公司</h1>", Site.Get("/city_index.aspx?city=%3Cb%3E"));

                // Page 1 writes one static page per city, named by the city's pinyin, plus
                // changecity.html linking them all.
                Assert.Equal("true", gen.Call("GenerateCityAspxPage", new { page = 1 }));
                Assert.Contains("<h1>合肥我的公司</h1>", Read("/hefei.html"));
                Assert.Contains("<h1>重庆我的公司</h1>", Read("/chongqing.html"));
                string change = Read("/changecity.html");
                Assert.Contains("<a href=\"/hefei.html\">合肥</a>", change);
                Assert.Contains("<a href=\"/shenzhen.html\">深圳</a>", change);

                // Writes city_index.aspx for the type and for each of its products, under the
                // product's folder path.
                Assert.Equal("true", gen.Call("GenerateCityAspxPageByProduct", new { typeid = d.TopId }));
                string product = "/" + d.TopContents + "/" + d.SubContents + "/" + d.ProductContents + "/city_index.aspx";
                Assert.Contains("<a href=\"" + product + "\">" + d.Product + "</a>", Read("/" + d.TopContents + "/city_index.aspx"));
                Assert.Contains("<title>上海" + d.Product + "-我的公司</title>", Site.Get(product + "?city=" + Uri.EscapeDataString("上海")));

                // A new product in the top type; the page is reopened so that generation sees it.
                Site.Scalar("insert into products (productname, typeid1, typeid2, contents) values (@p0, @p1, 0, 'xz')", "新品" + d.Tag, d.TopId);
                gen.Open();
                Assert.Equal("true", gen.Call("GenerateCityAspxPageByProduct", new { typeid = d.TopId }));
                Assert.Contains(">新品" + d.Tag + "</a>", Read("/" + d.TopContents + "/city_index.aspx"));
                // Page 7 has no city section and answers a message.
                Assert.Contains("没有这个城市页", gen.Call("GenerateCityAspxPage", new { page = 7 }));
            }
        }
    }

    /// <summary>
    /// The product and news rows a generation test works on (unique names, and a product of no category), and two keywords
    /// of the company.
    /// </summary>
    internal class Data
    {
        /// <summary>
        /// Eight hex digits shared by every name below, so that each Data's rows can be told apart.
        /// </summary>
        public readonly string Tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        public string Keyword { get { return "关键" + Tag; } }
        public string TopType { get { return "类" + Tag; } }
        public string TopContents { get { return "gg" + Tag; } }
        public string SubContents { get { return "wf" + Tag; } }
        public string OtherContents { get { return "qt" + Tag; } }
        public string Product { get { return "不锈钢管" + Tag; } }
        public string ProductContents { get { return "bxg" + Tag + ".html"; } }
        public string OtherProduct { get { return "其他" + Tag; } }
        public string NewsType { get { return "新闻" + Tag; } }
        public string NewsContents { get { return "xw" + Tag; } }
        public string News { get { return "资讯" + Tag; } }
        public readonly int TopId, SubId, NewsTypeId, NewsId, OtherNewsId, LoneId;

        public Data()
        {
            // Sets the keyword on every company row and clears the other two, so {mainword1} and
            // the home title see only this keyword.
            Site.Scalar("update company set keyname1 = @p0, keyname2 = '', keyname3 = ''", Keyword);
            TopId = Id("insert into producttype (typename, contents, parentid, tj) values (@p0, @p1, 0, 100)", TopType, TopContents);
            SubId = Id("insert into producttype (typename, contents, parentid) values (@p0, @p1, @p2)", "无缝" + Tag, SubContents, TopId);
            int other = Id("insert into producttype (typename, contents, parentid) values (@p0, @p1, 0)", "别类" + Tag, OtherContents);
            // The main product sits under the top and sub types, with indextj 1 and a remark
            // naming the keyword and the type.
            Id("insert into products (productname, typeid1, typeid2, contents, remark, indextj, px) values (@p0, @p1, @p2, @p3, @p4, 1, 100)",
                Product, TopId, SubId, ProductContents, "本厂" + Keyword + "与" + TopType + "出厂");
            Id("insert into products (productname, typeid1, typeid2, contents, px) values (@p0, @p1, 0, @p2, 99)", OtherProduct, other, "qt" + Tag + ".html");
            // No category and empty contents, so its page is named by id.
            LoneId = Id("insert into products (productname, typeid1, typeid2, contents) values (@p0, 0, 0, '')", "无类" + Tag);
            NewsTypeId = Id("insert into newstype (typename, contents) values (@p0, @p1)", NewsType, NewsContents);
            // A type 0 news item outside NewsTypeId, used to check that by-type generation leaves
            // it out.
            OtherNewsId = Id("insert into news (typeid, title, contents, begintime) values (0, @p0, '', now() + interval '12 hours')", "旧闻" + Tag);
            NewsId = Id("insert into news (typeid, title, contents, begintime) values (@p0, @p1, '内容', now() + interval '1 day')", NewsTypeId, News);
        }

        /// <summary>
        /// Appends returning id, so sql must be a single insert without its own returning clause.
        /// </summary>
        private static int Id(string sql, params object[] values)
        {
            return Convert.ToInt32(Site.Scalar(sql + " returning id", values));
        }
    }

    /// <summary>
    /// A logged-in admin at the generation page, with the site approved at the vendor (CompanyItem.State of the
    /// company's CID, the vendor stand-in's table) until disposed.
    /// </summary>
    internal sealed class Generator : IDisposable
    {
        /// <summary>
        /// Logged in as the Generator is built, before any approval is set.
        /// </summary>
        public readonly HttpClient Client = Site.LoggedIn();
        private readonly int cid = Convert.ToInt32(Site.Scalar("select cid from company order by id desc limit 1"));
        /// <summary>
        /// null when the company had no companyitem row; Dispose then deletes the row instead of
        /// restoring a state.
        /// </summary>
        private readonly object oldState;

        public Generator(bool approve = true)
        {
            oldState = Site.Scalar("select state from companyitem where id = @p0", cid);
            Approve(approve ? 1 : 0);
        }

        public void Approve(int state)
        {
            // Inserts the row or updates its state, so the first call works with or without an
            // existing row.
            Site.Scalar("insert into companyitem (id, state) values (@p0, @p1) on conflict (id) do update set state = @p1", cid, state);
        }

        /// <summary>Opens the page (it reloads the site data) and checks that generation is open.</summary>
        public void Open()
        {
            Assert.Contains("/ajaxpro/nest.admin.pages.seo.Index_sc,nest.admin.ashx", Client.GetStringAsync("/pages/seo/Index_sc.aspx").Result);
        }

        public Newtonsoft.Json.Linq.JToken Ajax(string method, object args)
        {
            return Site.Ajax("nest.admin.pages.seo.Index_sc", method, args, Client)["value"];
        }

        public string Call(string method, object args)
        {
            // Generation methods answer the string true on success and a message otherwise.
            return (string)Ajax(method, args);
        }

        public void Dispose()
        {
            if (oldState == null)
            {
                Site.Scalar("delete from companyitem where id = @p0", cid);
            }
            else
            {
                Site.Scalar("update companyitem set state = @p1 where id = @p0", cid, oldState);
            }
            Client.Dispose();
        }
    }

    /// <summary>Removes the files and folders that appear under src/ while it lives (generated pages, settings files) and puts back the shipped SeoInfo.xml.</summary>
    internal sealed class SiteFiles : IDisposable
    {
        private static readonly string SeoInfo = Path.Combine(Site.Src, "pages", "seo", "SeoInfo.xml");
        /// <summary>
        /// Taken at construction, so anything a test or the generator adds later counts as new. bin
        /// and obj are skipped, matched with / separators.
        /// </summary>
        private readonly HashSet<string> before = new HashSet<string>(All());
        /// <summary>
        /// The SeoInfo.xml present at construction is kept as bytes, since tests overwrite it in
        /// place and the path snapshot would not notice that.
        /// </summary>
        private readonly byte[] seoInfo = File.ReadAllBytes(SeoInfo);

        private static IEnumerable<string> All()
        {
            return Directory.EnumerateFileSystemEntries(Site.Src, "*", SearchOption.AllDirectories)
                .Where(p => !p.Contains("/bin/") && !p.Contains("/obj/"));
        }

        public void Dispose()
        {
            // Longest paths first, so files and subfolders go before the folders holding them. The
            // list is built before any deletion, and the existence checks skip entries that a
            // recursive delete has already removed.
            foreach (string path in All().Where(p => !before.Contains(p)).OrderByDescending(p => p.Length).ToList())
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                else if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            // Written back whether or not the test changed it.
            File.WriteAllBytes(SeoInfo, seoInfo);
        }
    }
}
