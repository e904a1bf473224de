/*
 * Generates the static website. The CGenerate entry points choose a section or category and drive
 * a PageMaker, which reads HTML templates from the company's css_color folder, site data from
 * CDataCache and SEO switches from text files under pages/seo. List pages hold 20 links each with
 * numbered follow-on files, and detail pages get previous/next links. Every page passes through
 * Fill, which applies fields, module rules, home lists, the title and <%=key%> values in that
 * order, then through Write, which places it under the site root.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using BusinessRules;

namespace nest.admin.pages
{
    /// <summary>
    /// 静态生成的栏目 (Index_sc.GeneratePage 的编号)
    /// </summary>
    public enum PAGEENUM
    {
        /// <summary>/index.html, 由 Default.aspx 显示</summary>
        首页 = 0,
        /// <summary>/news/: 资讯总列表、各分类列表 (/news/{分类}/) 与每条资讯 (/news/{ID}.html)</summary>
        资讯列表 = 1,
        /// <summary>每个产品分类的列表 (/{分类目录}/); 产品地址为目录式时, 也生成分类目录下的产品页</summary>
        产品列表 = 2,
        /// <summary>/supply/: 全部产品的列表; 产品地址为静态时 (目录式时没有分类的产品), 也生成 /supply/ 下的产品页</summary>
        供应首页 = 3,
        /// <summary>/download/: 下载文件列表</summary>
        资料下载首页 = 4,
        /// <summary>/buy/: 采购页</summary>
        采购首页 = 5
    }

    public partial class CGenerate
    {
        /// <summary>
        /// 生成一个栏目
        /// </summary>
        public static void GeneratePage(string root, PAGEENUM page)
        {
            // An empty city replaces <%=hidecity%> with nothing, and these are not city pages.
            PageMaker maker = new PageMaker(root, string.Empty, false);
            switch (page)
            {
                case PAGEENUM.首页:
                    maker.Index();
                    break;
                case PAGEENUM.资讯列表:
                    // The section-wide list comes first, together with every news detail page.
                    // Each top-level category then gets only its list pages, since its details
                    // were already written.
                    maker.News(null, true);
                    foreach (DataRow type in CDataCache.NewsType.Select("ParentID=0"))
                    {
                        maker.News(type, false);
                    }
                    break;
                case PAGEENUM.产品列表:
                    foreach (DataRow type in CDataCache.ProductType.Rows)
                    {
                        // Product pages are written here only for directory-style paths; with
                        // static paths, Supply writes them under /supply/ instead.
                        maker.ProductType(type, maker.DirectoryPath, ".html");
                    }
                    break;
                case PAGEENUM.供应首页:
                    maker.Supply();
                    break;
                case PAGEENUM.资料下载首页:
                    maker.Download();
                    break;
                case PAGEENUM.采购首页:
                    maker.Buy();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("page", page, "没有这个栏目");
            }
        }

        /// <summary>
        /// 生成一个产品分类 (含下级分类) 的列表页与产品页
        /// </summary>
        /// <param name="city">代入模板中 &lt;%=hidecity%&gt; 的城市, 可为空</param>
        public static void GeneratePageByProduct(string root, string city, string typeid)
        {
            // City pages still use the ordinary title rules because cityPage is false; city only
            // fills <%=hidecity%>.
            PageMaker maker = new PageMaker(root, city, false);
            foreach (DataRow type in maker.TypeWithChildren(typeid))
            {
                maker.ProductType(type, true, ".html");
            }
        }

        /// <summary>
        /// 生成一个资讯分类 (含下级分类) 的列表页与其中的资讯页
        /// </summary>
        public static void GeneratePageByNews(string root, string typeid)
        {
            // int.Parse throws FormatException for a non-numeric typeid before the filter is
            // built, so only a number reaches the Select expression.
            DataRow[] types = CDataCache.NewsType.Select("ID=" + int.Parse(typeid));
            if (types.Length == 0)
            {
                throw new ArgumentException("没有这个资讯分类: " + typeid);
            }
            // Detail pages are written only for news of this category and its direct
            // subcategories.
            new PageMaker(root, string.Empty, false).News(types[0], true);
        }
    }

    /// <summary>
    /// 一次生成: 模板 (/template/{Company.css}/)、网站数据 (CDataCache) 与 SEO 设置。
    /// 模板中 &lt;%=字段%&gt; 依次取本页的值 (title 标题, name 名称, content 内容, time 时间, typename 分类, url 网站地址 CGenerate.UrlHost)、
    /// 本页数据行的列、商家参数 (CDataCache.Company) 的列、Web.config 的页面名称 (index, supply, news...); &lt;%=hidecity%&gt; 为城市;
    /// &lt;!--块--&gt; 为生成的 HTML: TopRule/BottomRule 模块规则, List/Pages 列表与分页, PrevNext 上一篇/下一篇,
    /// ProductType_List、Product_List (首页推荐)、News_List (最新资讯)、ExtraKeywords (/extrakeywords.txt)。
    /// </summary>
    internal class PageMaker
    {
        private const int PageSize = 20;

        private readonly string root;
        private readonly string city;
        private readonly bool cityPage;
        private readonly string templates;
        private readonly XmlDocument seo;
        private readonly bool seoLink;
        public readonly bool DirectoryPath;

        /// <param name="city">代入 &lt;%=hidecity%&gt; 的城市; null 时保留 (城市页)</param>
        /// <param name="cityPage">城市页: 标题用 CityindexRule</param>
        public PageMaker(string root, string city, bool cityPage)
        {
            this.root = root;
            this.city = city;
            this.cityPage = cityPage;
            // The template folder is template/{css_color}/ for the first Company row, so
            // CDataCache.Company needs at least one row.
            templates = Path.Combine(root, "template/" + CDataCache.Company.Rows[0]["css_color"] + "/");
            seo = CGenerate.LoadSeoInfo(root);
            string isSeoLink = ReadText("pages/seo/IsSeoLink.txt", Encoding.Default);
            // SEO links are on when IsSeoLink.txt is missing or holds 1, and off for any other
            // content.
            seoLink = isSeoLink == null || isSeoLink.Trim() == "1";
            // Paths are directory-style only when ProPathEdit.txt holds 1; a missing file means
            // static /supply/ paths.
            DirectoryPath = (ReadText("pages/seo/ProPathEdit.txt", Encoding.GetEncoding("GB2312")) ?? "").Trim() == "1";
        }

        private string ReadText(string file, Encoding encoding)
        {
            string path = Path.Combine(root, file);
            return File.Exists(path) ? File.ReadAllText(path, encoding) : null;
        }

        public string Template(string name)
        {
            return CGenerate.ReadFromFile(templates + name);
        }

        /// <summary>
        /// 写入网站根目录下的 path; .aspx 页 (城市页) 前加页面指令和 hidecity (取自 ?city=)
        /// </summary>
        public void Write(string path, string html)
        {
            if (path.EndsWith(".aspx"))
            {
                // Fill keeps <%=hidecity%> only when city is null. This server-side property then
                // fills it on each request from ?city=, HTML-encoded.
                html = "<%@ Page Language=\"C#\" %><script runat=\"server\">protected string hidecity { get { return HttpUtility.HtmlEncode(Request.QueryString[\"city\"] ?? \"\"); } }</script>" + html;
            }
            // Leading slashes are trimmed because Path.Combine would otherwise treat
            // "/news/1.html" as rooted and drop root.
            CGenerate.WriteToFile(html, Path.Combine(root, path.TrimStart('/')));
        }

        #region 栏目

        public void Index()
        {
            // No page name or data row, so the title uses IndexRule or falls back to the company
            // name alone.
            Write("/index.html", Fill(Template("index.html"), "IndexRule", string.Empty, null, null));
        }

        public void News(DataRow type, bool details)
        {
            // One list, sorted newest first with ID breaking ties. Prev/next links on detail pages
            // walk this full list, not the category's.
            List<DataRow> rows = Sorted(CDataCache.News, "begintime desc, ID desc");
            List<DataRow> news = rows;
            string folder = "/news/";
            string name = Config("news");
            if (type != null)
            {
                // Only direct subcategories are added, so news in a grandchild category is not
                // listed under the top category.
                List<string> ids = CDataCache.NewsType.Select("ParentID=" + type["ID"]).Select(r => r["ID"].ToString()).ToList();
                ids.Add(type["ID"].ToString());
                news = rows.Where(r => ids.Contains(r["TypeID"].ToString())).ToList();
                // The folder uses the category's Contents or, when that is blank, its ID; e.g. ID
                // 7 with empty Contents writes /news/7/index.html.
                folder += (type["Contents"].ToString() == "" ? type["ID"].ToString() : type["Contents"].ToString()) + "/";
                name = type["TypeName"].ToString();
            }
            List(folder, "index", ".html", "NewsRule", name, news.Select(r => Link(NewsLink(r), r["title"].ToString())));
            if (details)
            {
                foreach (DataRow row in news)
                {
                    // A news row whose TypeID matches no category gets an empty typename.
                    DataRow[] t = CDataCache.NewsType.Select("ID=" + row["TypeID"]);
                    Show(NewsLink(row), "NewsRule", row, row["title"].ToString(), row["Contents"].ToString(), row["begintime"],
                        t.Length > 0 ? t[0]["TypeName"].ToString() : string.Empty, rows, NewsLink, "title");
                }
            }
        }

        /// <summary>
        /// 分类列表页 ({分类地址}index.html), 含本分类及下级分类的产品
        /// </summary>
        public void ProductType(DataRow type, bool details, string ext)
        {
            string id = type["ID"].ToString();
            // A product counts when TypeID1 or TypeID2 equals this category's ID. Products of
            // subcategories appear here only if one of those columns names this category.
            List<DataRow> products = Products(ext).Where(r => r["TypeID1"].ToString() == id || r["TypeID2"].ToString() == id).ToList();
            // An extension other than .html marks the city variant, e.g. .aspx, which Write
            // prefixes with a page directive. Its files are named city_index.aspx,
            // city_index_2.aspx and so on.
            string baseName = ext == ".html" ? "index" : "city_index";
            List(type["arcurl"].ToString(), baseName, ext, "SupplyRule", type["TypeName"].ToString(),
                products.Select(r => Link(ProductLink(r, ext), r["ProductName"].ToString())));
            if (details)
            {
                foreach (DataRow row in products)
                {
                    Product(row, ext);
                }
            }
        }

        public void Supply()
        {
            List<DataRow> products = Products(".html");
            List("/supply/", "index", ".html", "SupplyRule", Config("supply"), products.Select(r => Link(ProductLink(r, ".html"), r["ProductName"].ToString())));
            // Detail pages are written only for products whose page is the /supply/ address. With
            // static paths that is every product; with directory paths, only those whose arcurl
            // equals that address.
            foreach (DataRow row in products.Where(r => ProductLink(r, ".html") == SupplyLink(r)))
            {
                Product(row, ".html");
            }
        }

        public void Download()
        {
            List<string> links = new List<string>();
            // Reads FileInfo through CFactory, newest ID first; rows with an empty Path are left
            // out.
            using (DataSet ds = (DataSet)CFactory.CGetData(@"<FileInfo needitem=""ID,Path"" orderby=""ID desc"" />"))
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    if (row["Path"].ToString() != "")
                    {
                        links.Add(Link("/uploads/download/" + row["Path"], row["Path"].ToString()));
                    }
                }
            }
            // No title rule, so the title is "{name}-{companyname}" with the configured download
            // label as name.
            List("/download/", "index", ".html", null, Config("download"), links);
        }

        public void Buy()
        {
            Write("/buy/index.html", Fill(Template("buy.html"), null, "采购", null, null));
        }

        #endregion

        #region 产品与资讯

        /// <summary>
        /// 分类及其下级分类
        /// </summary>
        public List<DataRow> TypeWithChildren(string typeid)
        {
            // The category itself comes first, then its direct children (ParentID equal to the
            // ID); deeper levels are not included.
            List<DataRow> types = CDataCache.ProductType.Select("ID=" + int.Parse(typeid)).ToList();
            if (types.Count == 0)
            {
                throw new ArgumentException("没有这个产品分类: " + typeid);
            }
            types.AddRange(CDataCache.ProductType.Select("ParentID=" + int.Parse(typeid)));
            return types;
        }

        private static List<DataRow> Products(string ext)
        {
            // .html pages use Products; any other extension uses ProductsAspx.
            return (ext == ".html" ? CDataCache.Products : CDataCache.ProductsAspx).Rows.Cast<DataRow>().ToList();
        }

        /// <summary>
        /// 产品页地址: 城市页与目录式 (ProPathEdit.txt 为 1) 用分类目录下的地址 (arcurl), 静态用 /supply/{Contents}
        /// </summary>
        private string ProductLink(DataRow row, string ext)
        {
            // For example, with static paths and empty Contents, product 12 links to
            // /supply/12.html. City pages and directory paths use the row's arcurl.
            if (ext != ".html" || DirectoryPath)
            {
                return row["arcurl"].ToString();
            }
            return SupplyLink(row);
        }

        /// <summary>
        /// 静态产品页地址 /supply/{Contents} (Contents 为空时 /supply/{ID}.html); 没有分类的产品在目录式与城市页也用它
        /// </summary>
        public static string SupplyLink(DataRow row)
        {
            string contents = row["Contents"].ToString();
            // A literal "null" in Contents counts as blank, so product 12 with Contents "null"
            // goes to /supply/12.html.
            return "/supply/" + (contents == "" || contents == "null" ? row["ID"] + ".html" : contents);
        }

        private void Product(DataRow row, string ext)
        {
            // A TypeID2 of 0 means no second-level category, so the type name comes from TypeID1.
            DataRow[] t = CDataCache.ProductType.Select("ID=" + (row["TypeID2"].ToString() == "0" ? row["TypeID1"] : row["TypeID2"]));
            Show(ProductLink(row, ext), "SupplyRule", row, row["ProductName"].ToString(), row["Remark"].ToString(), row["BeginTime"],
                t.Length > 0 ? t[0]["TypeName"].ToString() : string.Empty, Products(ext), r => ProductLink(r, ext), "ProductName");
        }

        private static string NewsLink(DataRow row)
        {
            return "/news/" + row["ID"] + ".html";
        }

        private static List<DataRow> Sorted(DataTable table, string sort)
        {
            DataView view = new DataView(table);
            view.Sort = sort;
            // Rows are returned in the view's sort order; the table's own order is unchanged.
            return view.Cast<DataRowView>().Select(v => v.Row).ToList();
        }

        #endregion

        #region 页面

        /// <summary>
        /// 列表页: {folder}{baseName}{ext}, 每页 20 条, 其后为 {baseName}_2{ext}...
        /// </summary>
        private void List(string folder, string baseName, string ext, string rule, string name, IEnumerable<string> links)
        {
            List<string> all = links.ToList();
            // 45 links give (45+19)/20 = 3 pages, written as index.html, index_2.html and
            // index_3.html. No links still give one empty page.
            int pages = Math.Max(1, (all.Count + PageSize - 1) / PageSize);
            string template = Template("list.html");
            for (int p = 1; p <= pages; p++)
            {
                Dictionary<string, string> fields = new Dictionary<string, string>();
                fields["List"] = "<ul>" + string.Concat(all.Skip((p - 1) * PageSize).Take(PageSize).Select(l => "<li>" + l + "</li>")) + "</ul>";
                // Previous/next hrefs are bare file names, relative to the folder being written.
                // The labels come from the previouspage and nextpage settings.
                fields["Pages"] = (p > 1 ? "<a href=\"" + PageFile(baseName, ext, p - 1) + "\">" + Config("previouspage") + "</a>" : "")
                    + (p < pages ? "<a href=\"" + PageFile(baseName, ext, p + 1) + "\">" + Config("nextpage") + "</a>" : "");
                Write(folder + PageFile(baseName, ext, p), Fill(template, rule, name, null, fields));
            }
        }

        private static string PageFile(string baseName, string ext, int page)
        {
            return (page == 1 ? baseName : baseName + "_" + page) + ext;
        }

        /// <summary>
        /// 内容页, 上一篇/下一篇按 all 的顺序
        /// </summary>
        private void Show(string link, string rule, DataRow row, string name, string content, object time, string typename,
            List<DataRow> all, Func<DataRow, string> linkOf, string nameColumn)
        {
            // Matches by ID with boxed Equals. A row not in all gives -1, which yields neither
            // link.
            int at = all.FindIndex(r => r["ID"].Equals(row["ID"]));
            string prevnext = (at > 0 ? Config("previnfo") + ": " + Link(linkOf(all[at - 1]), all[at - 1][nameColumn].ToString()) : "")
                + (at >= 0 && at < all.Count - 1 ? " " + Config("nextinfo") + ": " + Link(linkOf(all[at + 1]), all[at + 1][nameColumn].ToString()) : "");
            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields["content"] = SeoLink(content);
            // DateTime values print as yyyy-MM-dd, and a DBNull time prints empty.
            fields["time"] = time is DateTime ? ((DateTime)time).ToString("yyyy-MM-dd") : time.ToString();
            fields["typename"] = HttpUtility.HtmlEncode(typename);
            fields["PrevNext"] = prevnext;
            // A directory-style link ending in / is written as that folder's index.html.
            Write(link.EndsWith("/") ? link + "index.html" : link, Fill(Template("show.html"), rule, name, row, fields));
        }

        private static string Link(string href, string text)
        {
            // The text is HTML-encoded, but the href is used as is.
            return "<a href=\"" + href + "\">" + HttpUtility.HtmlEncode(text) + "</a>";
        }

        /// <summary>
        /// SEO 链接 (IsSeoLink.txt 为 1 或未设置): 内容中关键字池 (CDataCache.KeyInfo) 的词第一次出现处链到其地址
        /// </summary>
        private string SeoLink(string content)
        {
            if (!seoLink || content == "")
            {
                return content;
            }
            List<string> links = new List<string>();
            foreach (DataRow row in CDataCache.KeyInfo.Rows)
            {
                string word = row["keyname"].ToString();
                // Each keyword links only its first occurrence, found case-sensitively; empty
                // keywords are skipped.
                int at = word == "" ? -1 : content.IndexOf(word, StringComparison.Ordinal);
                if (at >= 0)
                {
                    // The match is first swapped for a numbered marker between two control
                    // characters, and the second loop later turns each marker into its link. For
                    // example, "buy steel pipe" with steel as link 0 becomes buy, marker 0, pipe.
                    // Later keywords therefore cannot match inside anchor HTML inserted for
                    // earlier ones.
                    content = content.Substring(0, at) + "\u0001" + links.Count + "\u0002" + content.Substring(at + word.Length);
                    links.Add("<a href=\"" + row["arcurl"] + "\">" + word + "</a>");
                }
            }
            for (int i = 0; i < links.Count; i++)
            {
                content = content.Replace("\u0001" + i + "\u0002", links[i]);
            }
            return content;
        }

        /// <summary>
        /// 填充模板
        /// </summary>
        /// <param name="rule">TitleRules 下的标题规则名, null 或规则为空时标题为 "{name}-{companyname}"</param>
        public string Fill(string html, string rule, string name, DataRow row, Dictionary<string, string> fields)
        {
            // Keys compare case-insensitively, so <%=Title%> and <%=title%> find the same value.
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (fields != null)
            {
                foreach (KeyValuePair<string, string> field in fields)
                {
                    // A field fills its <!--Key--> block and also answers <%=Key%>.
                    html = html.Replace("<!--" + field.Key + "-->", field.Value);
                    values[field.Key] = field.Value;
                }
            }
            // Module rules get the HTML-encoded page name for {name}.
            html = html.Replace("<!--TopRule-->", CGenerate.FillRule(CGenerate.ReadRule(seo, "ModuleRules/TopRule"), seo, root, HttpUtility.HtmlEncode(name)))
                .Replace("<!--BottomRule-->", CGenerate.FillRule(CGenerate.ReadRule(seo, "ModuleRules/BottomRule"), seo, root, HttpUtility.HtmlEncode(name)));
            // Runs for every page, so any template containing these blocks gets the home lists.
            html = HomeLists(html);
            string title = cityPage ? CGenerate.ReadRule(seo, "TitleRules/CityindexRule") : rule == null ? string.Empty : CGenerate.ReadRule(seo, "TitleRules/" + rule);
            if (title.Trim() == "")
            {
                // For example, a category named Pipes with no rule gets "{name}-{companyname}". A
                // city page with an empty name gets "{city}{companyname}", whose {city} becomes
                // <%=hidecity%> for the last replacement.
                title = (cityPage ? "{city}" : "") + (name == "" ? "" : "{name}-") + "{companyname}";
            }
            values["title"] = CGenerate.FillRule(title, seo, root, HttpUtility.HtmlEncode(name));
            values["name"] = HttpUtility.HtmlEncode(name);
            values["url"] = CGenerate.UrlHost;
            DataRow company = CDataCache.Company.Rows[0];
            // Each <%=word%> is looked up in order: the page values above, the data row's columns,
            // the company row's columns, then appSettings. An unknown key is left as written,
            // which keeps <%=hidecity%> for the last step.
            html = Regex.Replace(html, @"<%=(\w+)%>", m =>
            {
                string key = m.Groups[1].Value;
                if (values.ContainsKey(key))
                {
                    return values[key];
                }
                if (row != null && row.Table.Columns.Contains(key))
                {
                    return row[key].ToString();
                }
                if (company.Table.Columns.Contains(key))
                {
                    return company[key].ToString();
                }
                return ConfigurationManager.AppSettings[key] ?? m.Value;
            });
            // A null city leaves the marker for the .aspx header that Write adds; otherwise the
            // encoded city replaces it.
            return city == null ? html : html.Replace("<%=hidecity%>", HttpUtility.HtmlEncode(city));
        }

        /// <summary>
        /// 首页的列表块: 顶级产品分类、首页推荐产品、最新 10 条资讯、扩展关键词
        /// </summary>
        private string HomeLists(string html)
        {
            if (html.Contains("<!--ProductType_List-->"))
            {
                // Top-level product categories only, highest tj first.
                html = html.Replace("<!--ProductType_List-->", UL(Sorted(CDataCache.ProductType, "tj desc").Where(r => r["ParentID"].ToString() == "0")
                    .Select(r => Link(r["arcurl"].ToString(), r["TypeName"].ToString()))));
            }
            if (html.Contains("<!--Product_List-->"))
            {
                // Products flagged IndexTj = 1, ordered by indextjpx descending.
                html = html.Replace("<!--Product_List-->", UL(Sorted(CDataCache.Products, "indextjpx desc").Where(r => r["IndexTj"].ToString() == "1")
                    .Select(r => Link(ProductLink(r, ".html"), r["ProductName"].ToString()))));
            }
            if (html.Contains("<!--News_List-->"))
            {
                // The ten newest news items, in the same order as the news lists.
                html = html.Replace("<!--News_List-->", UL(Sorted(CDataCache.News, "begintime desc, ID desc").Take(10)
                    .Select(r => Link(NewsLink(r), r["title"].ToString()))));
            }
            if (html.Contains("<!--ExtraKeywords-->"))
            {
                string words = ReadText("extrakeywords.txt", Encoding.GetEncoding("GB2312")) ?? "";
                // One keyword per line; each is trimmed, HTML-encoded and joined with spaces, and
                // blank lines are dropped.
                html = html.Replace("<!--ExtraKeywords-->", string.Join(" ", words.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(w => HttpUtility.HtmlEncode(w.Trim()))));
            }
            return html;
        }

        private static string UL(IEnumerable<string> links)
        {
            return "<ul>" + string.Concat(links.Select(l => "<li>" + l + "</li>")) + "</ul>";
        }

        private static string Config(string key)
        {
            // A missing setting shows the key itself, e.g. "nextpage" as the link text.
            return ConfigurationManager.AppSettings[key] ?? key;
        }

        #endregion
    }
}
