/*
 * Drives the product and category admin pages through a logged-in HTTP client, then checks the
 * rendered HTML, the answers from AJAX methods and handlers, and the database rows those calls
 * leave behind. Each test sets up its data either with raw SQL through Site.Scalar or by saving a
 * product through the CFactory insert in AddProduct. It then calls the page methods that read or
 * change that data. Tag adds a random suffix to names, slugs and words, so Contains,
 * DoesNotContain and uniqueness checks are not confused by rows from earlier runs in the same
 * database. Tests that create the ProPathEdit.txt or qyweibo site files delete them in finally
 * blocks, so later tests start with those files absent. Because the class is in the "site files"
 * xUnit collection, it does not run in parallel with the other class that changes those files.
 */
using System;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>The product pages and handlers under /pages/Products and /pages/ashx, used by a logged-in user.</summary>
    [Collection("site files")]
    public class ProductsTests
    {
        /// <summary>
        /// These are the full server type names that Site.Ajax targets. They match the ajaxpro
        /// script paths the pages emit, which the page assertions check.
        /// </summary>
        private const string Factory = "BusinessRules.CFactory";
        private const string Edit = "nest.admin.pages.Products.Products_edit";
        private const string TypeEdit = "nest.admin.pages.Products.ProType_edit";

        /// <summary>
        /// Returns the first six hex digits of a GUID in "N" format (32 digits, no dashes), for
        /// example "3f9a1c". That is enough to keep one run's names apart from rows left by earlier
        /// runs.
        /// </summary>
        private static string Tag()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 6);
        }

        /// <summary>Saves a product the way Products_edit's page script does (CFactory insert) and answers its ID.</summary>
        private static int AddProduct(HttpClient admin, string attributes)
        {
            // The attribute string becomes the stored product row. IsDel="0" keeps it visible in
            // the lists, and an answer value of 1 means one row was stored.
            JObject answer = Site.Ajax(Factory, "CPostData", new { xml = "<Products " + attributes + " IsDel=\"0\" OperateType=\"1\" />" }, admin);
            Assert.Equal(1, (int)answer["value"]);
            // The new ID comes from a second call made straight after the insert, because the
            // insert's own answer only reports the count.
            return Convert.ToInt32(Site.Ajax("nest.admin.pages.BasePage", "GetIdentity", new { }, admin)["value"]);
        }

        /// <summary>
        /// Seeds a parent and a child category and three products, one of them marked deleted. It
        /// also seeds four external category rows, then checks the list page's category options,
        /// its filters and the category keyword search.
        /// </summary>
        [Fact]
        public void ProductListFiltersByCategoryAndSearches1688Categories()
        {
            Site.Scalar("insert into producttype (typename, parentid, isdel) values ('列表一级', 0, 0)");
            // Taking max(id) right after the insert picks up the row just added, since new ids are
            // larger.
            int parent = Convert.ToInt32(Site.Scalar("select max(id) from producttype"));
            Site.Scalar("insert into producttype (typename, parentid, isdel) values ('列表二级', @p0, 0)", parent);
            int child = Convert.ToInt32(Site.Scalar("select max(id) from producttype"));
            // Only the first product has a picture path, so it gets an image link and the second
            // shows the placeholder icon. The third has isdel 1 and must not be listed.
            Site.Scalar("insert into products (productname, typeid1, typeid2, path, isdel) values ('一级产品', @p0, 0, 'a.jpg', 0), ('二级产品', @p0, @p1, '', 0), ('删掉的产品', @p0, 0, '', 1)", parent, child);
            // The chain is 901, then 902 under it, then 903 under 902. 904 is a separate top-level
            // row whose own name contains the search keyword.
            Site.Scalar("insert into alicategory (catsid, catsname, parentcats) values (901, '五金工具', '0'), (902, '手动工具', '901'), (904, '扳手架', '0'), (903, '扳手', '902')");
            using (HttpClient admin = Site.LoggedIn())
            {
                string all = admin.GetStringAsync("/pages/Products/Products_list.aspx").Result;
                // Each option value is "typeid1|typeid2". A top-level category pairs its id with
                // 0, and a child is shown indented with dashes.
                Assert.Contains("<option value=\"" + parent + "|0\">列表一级</option>", all);
                Assert.Contains("<option value=\"" + parent + "|" + child + "\">-----列表二级</option>", all);

                // pid=0 filters on the first-level category only. The second product's typeid1 is
                // also the parent, so both live products appear.
                string first = admin.GetStringAsync("/pages/Products/Products_list.aspx?pid=0&typeid=" + parent).Result;
                Assert.Contains("一级产品", first);
                Assert.Contains("二级产品", first);
                Assert.DoesNotContain("删掉的产品", first);
                Assert.Contains("/a.jpg?path=", first);
                Assert.Contains("/pages/images/show1.gif", first);
                // A non-zero pid filters on the second level, so only the product whose typeid2 is
                // the child appears.
                string second = admin.GetStringAsync("/pages/Products/Products_list.aspx?pid=" + parent + "&typeid=" + child).Result;
                Assert.Contains("二级产品", second);
                Assert.DoesNotContain("一级产品", second);

                // The answer is JSON text. A match at the third level (903) reports its whole
                // chain 901→902→903. A top-level match (904) reports scatsId "0" because it has no
                // second level.
                string found = (string)Site.Ajax("nest.admin.pages.Products.Products_list", "searchcategories", new { keyword = "扳手" }, admin)["value"];
                Assert.Contains("\"fcatsId\":\"901\",\"fcatsName\":\"五金工具\",\"scatsId\":\"902\",\"scatsName\":\"手动工具\",\"tcatsId\":\"903\"", found);
                Assert.Contains("\"fcatsId\":\"904\",\"fcatsName\":\"扳手架\",\"scatsId\":\"0\"", found);
            }
        }

        /// <summary>
        /// Three products are saved: one with the home-page flag, one with the category flag and
        /// one with neither. Each recommendation page must list only its own flagged product.
        /// </summary>
        [Fact]
        public void RecommendedListsShowTheirProductsWithPicturePaths()
        {
            string t = Tag();
            using (HttpClient admin = Site.LoggedIn())
            {
                AddProduct(admin, "ProductName=\"首页" + t + "\" IndexTj=\"1\" Path=\"i" + t + ".jpg\"");
                AddProduct(admin, "ProductName=\"分类" + t + "\" TypeTj=\"1\"");
                AddProduct(admin, "ProductName=\"普通" + t + "\"");
                // This is the cid of the newest company row, which the image server URL embeds.
                string cid = Convert.ToString(Site.Scalar("select cid from company order by id desc limit 1"));
                string index = admin.GetStringAsync("/pages/Products/ProductIndex_Tj.aspx").Result;
                Assert.Contains("首页" + t, index);
                Assert.DoesNotContain("分类" + t, index);
                Assert.DoesNotContain("普通" + t, index);
                // The URL is Root + "/vendor/cmsimgshow/" + cid + "/" + Path + "?path=" + Host +
                // "/uploads/cp/" + Path. With t = "abc123" it ends in
                // "/iabc123.jpg?path=…/uploads/cp/iabc123.jpg".
                Assert.Contains(Site.Root + "/vendor/cmsimgshow/" + cid + "/i" + t + ".jpg?path=" + Site.Host + "/uploads/cp/i" + t + ".jpg", index);
                string type = admin.GetStringAsync("/pages/Products/ProductType_Tj.aspx").Result;
                Assert.Contains("分类" + t, type);
                // The category-flagged product has no Path, so the placeholder icon is shown
                // instead of a picture.
                Assert.Contains("/pages/images/show1.gif", type);
                Assert.DoesNotContain("首页" + t, type);
                Assert.Contains("class=\"navigater\"", type);
            }
        }

        /// <summary>
        /// Checks the hidden fields the edit page script needs. It then saves a product and its
        /// long-tail words, changes the words, and confirms the uniqueness check follows the stored
        /// value.
        /// </summary>
        [Fact]
        public void ProductSaveStoresTheProductThenItsLongTailWords()
        {
            string t = Tag();
            using (HttpClient admin = Site.LoggedIn())
            {
                string page = admin.GetStringAsync("/pages/Products/Products_edit.aspx").Result;
                string cid = Convert.ToString(Site.Scalar("select cid from company order by id desc limit 1"));
                Assert.Contains("id=\"hdCid\" type=\"hidden\" value=\"" + cid + "\"", page);
                Assert.Contains("id=\"hdPicUrl\" type=\"hidden\" value=\"" + Site.Root + "/vendor/cmsimgshow/\"", page);
                Assert.Contains("/ajaxpro/nest.admin.pages.Products.Products_edit,nest.admin.ashx", page);

                // SaveProLtWords takes no pid, so it has to follow the product insert. GetProID
                // then answers that same product's id, and the proltwords row is keyed by it.
                int id = AddProduct(admin, "ProductName=\"产品" + t + "\" Remark=\"简介\"");
                Assert.True((bool)Site.Ajax(Edit, "SaveProLtWords", new { ltwordsfront = "优质" + t, ltwordsbehind = "厂家", isFront = 0 }, admin)["value"]);
                Assert.Equal(id.ToString(), (string)Site.Ajax(Edit, "GetProID", new { }, admin)["value"]);
                // Mode 0 joins the front and behind parts with nothing between them.
                Assert.Equal("优质" + t + "厂家", Convert.ToString(Site.Scalar("select ltwords from proltwords where pid = @p0", id)));

                // 修改: 词已被别的产品用了就不保存, 否则更新
                Assert.Equal(1, (int)Site.Ajax(Edit, "CheckLtWords", new { ltWords = "优质" + t + "厂家" }, admin)["value"]);
                // In mode 1 with an empty behind part, the stored words are the front part alone.
                Assert.True((bool)Site.Ajax(Edit, "UpdateProLtWords", new { pid = id, ltwordsfront = "批发" + t, ltwordsbehind = "", isFront = 1 }, admin)["value"]);
                Assert.Equal("批发" + t, (string)Site.Ajax(Edit, "GetLtWords", new { pid = id }, admin)["value"]);
                Assert.Equal("1", (string)Site.Ajax(Edit, "GetLtWordsType", new { pid = id }, admin)["value"]);
                // After the update the old words are no longer stored anywhere, so the same check
                // now answers 0.
                Assert.Equal(0, (int)Site.Ajax(Edit, "CheckLtWords", new { ltWords = "优质" + t + "厂家" }, admin)["value"]);
            }
        }

        /// <summary>
        /// Walks the three joining modes on one product and checks how an empty part is stored in
        /// mode 2.
        /// </summary>
        [Fact]
        public void LongTailWordModesJoinFrontAndBehind()
        {
            string t = Tag();
            using (HttpClient admin = Site.LoggedIn())
            {
                int id = AddProduct(admin, "ProductName=\"长尾" + t + "\"");
                // A product that never had words answers an empty string and mode "0", not an
                // error.
                Assert.Equal("", (string)Site.Ajax(Edit, "GetLtWords", new { pid = id }, admin)["value"]);
                Assert.Equal("0", (string)Site.Ajax(Edit, "GetLtWordsType", new { pid = id }, admin)["value"]);
                // 0 前后 / 1 后前: 两段直接相连; 2 自定义: "前|后", 空的一段记为一个空格
                string[] expected = { "前" + t + "后", "前" + t + "后", "前" + t + "|后" };
                // Each pass overwrites the same row. The count at the end shows that updates never
                // add a second row.
                for (int mode = 0; mode <= 2; mode++)
                {
                    Assert.True((bool)Site.Ajax(Edit, "UpdateProLtWords", new { pid = id, ltwordsfront = "前" + t, ltwordsbehind = "后", isFront = mode }, admin)["value"]);
                    Assert.Equal(expected[mode], (string)Site.Ajax(Edit, "GetLtWords", new { pid = id }, admin)["value"]);
                    Assert.Equal(mode.ToString(), (string)Site.Ajax(Edit, "GetLtWordsType", new { pid = id }, admin)["value"]);
                }
                // In mode 2 an empty front part is stored as one space before the bar, giving "
                // |后…".
                Site.Ajax(Edit, "UpdateProLtWords", new { pid = id, ltwordsfront = "", ltwordsbehind = "后" + t, isFront = 2 }, admin);
                Assert.Equal(" |后" + t, (string)Site.Ajax(Edit, "GetLtWords", new { pid = id }, admin)["value"]);
                // An empty behind part is likewise stored as a space after the bar, giving "前…| ".
                Site.Ajax(Edit, "UpdateProLtWords", new { pid = id, ltwordsfront = "前" + t, ltwordsbehind = "", isFront = 2 }, admin);
                Assert.Equal("前" + t + "| ", (string)Site.Ajax(Edit, "GetLtWords", new { pid = id }, admin)["value"]);
                // PostgreSQL returns count(*) as bigint, so the boxed value is a long and the test
                // compares it with 1L.
                Assert.Equal(1L, Site.Scalar("select count(*) from proltwords where pid = @p0", id));
            }
        }

        /// <summary>
        /// Switches the product path style with the SetProContents handler. It then checks how
        /// GetContents builds a new product's page name and numbers repeats, and what it answers
        /// when a product is edited.
        /// </summary>
        [Fact]
        public void SlugIsThePinyinInitialsMadeUnique()
        {
            string config = Path.Combine(Site.Src, "pages", "seo", "ProPathEdit.txt");
            string t = Tag();
            // The expected slug shows the mapping. The name is split at spaces, each word is
            // reduced to its initials and lowercased, and the parts are joined with hyphens, so
            // "数控 机床 X"+t gives "sk-jc-x"+t.
            string name = "数控 机床 X" + t;
            string slug = "sk-jc-x" + t;
            try
            {
                using (HttpClient admin = Site.LoggedIn())
                {
                    // 非自定义模式: 新产品得 @@.html (保存后换成 ID), 修改时不变
                    File.Delete(config);
                    Assert.Equal("0", (string)Site.Ajax(Edit, "GetContentsConfig", new { }, admin)["value"]);
                    Assert.Equal("@@.html", (string)Site.Ajax(Edit, "GetContents", new { id = "", proName = name, oldProName = "" }, admin)["value"]);
                    Assert.Equal("", (string)Site.Ajax(Edit, "GetContents", new { id = "1", proName = name, oldProName = "" }, admin)["value"]);

                    // With type=1 the handler answers "true" and the style becomes "1", in which
                    // names are built from the product name.
                    Assert.Equal("true", admin.GetStringAsync("/pages/ashx/SetProContents.ashx?flag=setprocontents&type=1").Result);
                    Assert.Equal("1", (string)Site.Ajax(Edit, "GetContentsConfig", new { }, admin)["value"]);
                    Assert.Equal(slug + ".html", (string)Site.Ajax(Edit, "GetContents", new { id = "", proName = name, oldProName = "" }, admin)["value"]);
                    int first = AddProduct(admin, "ProductName=\"" + name + "\" Contents=\"" + slug + ".html\"");
                    // Once "slug.html" is stored, the next new product gets the counter 1. After
                    // "slug1.html" is stored as well, the next one gets 2.
                    Assert.Equal(slug + "1.html", (string)Site.Ajax(Edit, "GetContents", new { id = "", proName = name, oldProName = "" }, admin)["value"]);
                    AddProduct(admin, "ProductName=\"" + name + "\" Contents=\"" + slug + "1.html\"");
                    Assert.Equal(slug + "2.html", (string)Site.Ajax(Edit, "GetContents", new { id = "", proName = name, oldProName = "" }, admin)["value"]);
                    // 修改: 名称没变则不改, 改了也不与别的产品重名
                    Assert.Equal("", (string)Site.Ajax(Edit, "GetContents", new { id = first.ToString(), proName = name, oldProName = name }, admin)["value"]);
                    // With a changed name the product gets the next free counter, 2, because both
                    // "slug" and "slug1" are already stored.
                    Assert.Equal(slug + "2.html", (string)Site.Ajax(Edit, "GetContents", new { id = first.ToString(), proName = name, oldProName = "旧名" }, admin)["value"]);
                }
            }
            finally
            {
                // The file is removed even after a failed assertion, so later tests see style "0"
                // again.
                File.Delete(config);
            }
        }

        /// <summary>
        /// Checks when PWeiBo writes a weibopost row for the newest product and how it builds the
        /// text and image URL from the product, its two categories and the company.
        /// </summary>
        [Fact]
        public void NewestProductIsPostedToTheBoundWeiboAccount()
        {
            string bind = Path.Combine(Site.Src, "qyweibo");
            string t = Tag();
            try
            {
                using (HttpClient admin = Site.LoggedIn())
                {
                    // 未绑定账号: 不发
                    File.Delete(bind);
                    long before = (long)Site.Scalar("select count(*) from weibopost");
                    Assert.True((bool)Site.Ajax(Edit, "PWeiBo", new { }, admin)["value"]);
                    Assert.Equal(before, (long)Site.Scalar("select count(*) from weibopost"));

                    // The bind file is a DataSet-style XML document, and its username column
                    // becomes the weibopost username.
                    File.WriteAllText(bind, "<NewDataSet><Table><username>wb" + t + "</username></Table></NewDataSet>");
                    Assert.Equal(1, (int)Site.Ajax(Factory, "CPostData", new { xml = "<ProductType TypeName=\"类" + t + "\" Contents=\"lei" + t + "\" ParentID=\"0\" IsDel=\"0\" OperateType=\"1\" />" }, admin)["value"]);
                    string type1 = Convert.ToString(Site.Scalar("select id from producttype where contents = @p0", "lei" + t));
                    // The child category is inserted directly. Its id comes back boxed from
                    // RETURNING and is put straight into the product attributes.
                    object type2 = Site.Scalar("insert into producttype (typename, contents, parentid) values ('子类', @p0, @p1) returning id", "zi" + t, int.Parse(type1));
                    AddProduct(admin, "ProductName=\"微博" + t + "\" Remark=\"简介" + t + "\" TypeID1=\"" + type1 + "\" TypeID2=\"" + type2 + "\" Contents=\"wb" + t + ".html\" Path=\"w" + t + ".jpg\"");
                    Assert.True((bool)Site.Ajax(Edit, "PWeiBo", new { }, admin)["value"]);
                    string cid = Convert.ToString(Site.Scalar("select cid from company order by id desc limit 1"));
                    // The text is name + ":" + remark + "...(" + Host + "/supply/" + parent folder
                    // + "/" + child folder + "/" + page name + "/)".
                    Assert.Equal("微博" + t + ":简介" + t + "...(" + Site.Host + "/supply/lei" + t + "/zi" + t + "/wb" + t + ".html/)",
                        Site.Scalar("select text from weibopost where username = @p0", "wb" + t));
                    Assert.Equal(Site.Root + "/vendor/cmsimgshow/" + cid + "/w" + t + ".jpg",
                        Site.Scalar("select imgurl from weibopost where username = @p0", "wb" + t));
                }
            }
            finally
            {
                File.Delete(bind);
            }
        }

        /// <summary>
        /// Seeds one inventory row with a price range, a feature, a SKU and a SKU child, all linked
        /// by ids. It reads each one back through the page getters, which answer DataSet JSON with
        /// a "Table" array, and then updates the inventory, the range and the feature.
        /// </summary>
        [Fact]
        public void ShopWindowDataOfAProductIsReadAndUpdated()
        {
            string t = Tag();
            using (HttpClient admin = Site.LoggedIn())
            {
                int pid = AddProduct(admin, "ProductName=\"橱窗" + t + "\"");
                // 1688 同步写入的橱窗数据
                int nid = Convert.ToInt32(Site.Scalar("insert into ninventory (idproduct, unit, priceunit) values (@p0, '台', '元') returning id", pid));
                int range = Convert.ToInt32(Site.Scalar("insert into npricerange (idninventory, price, range) values (@p0, 10, '1-9') returning id", nid));
                int feature = Convert.ToInt32(Site.Scalar("insert into nproductfeature (idninventory, name, mvalue) values (@p0, '颜色', '红') returning id", nid));
                int sku = Convert.ToInt32(Site.Scalar("insert into nsku (idninventory) values (@p0) returning id", nid));
                Site.Scalar("insert into nskuchild (idnsku) values (@p0)", sku);

                // GetNInventory is keyed by product id, while the other getters are keyed by the
                // inventory id given as a string.
                JToken inv = Site.Ajax(Edit, "GetNInventory", new { proID = pid }, admin)["value"]["Table"][0];
                Assert.Equal(nid, (int)inv["id"]);
                Assert.Equal("台", (string)inv["unit"]);
                Assert.Equal("1-9", (string)Site.Ajax(Edit, "GetNpriceRange", new { nInventoryID = nid.ToString() }, admin)["value"]["Table"][0]["range"]);
                Assert.Equal("红", (string)Site.Ajax(Edit, "GetNProductFeature", new { nInventoryID = nid.ToString() }, admin)["value"]["Table"][0]["mvalue"]);
                Assert.Equal(sku, (int)Site.Ajax(Edit, "GetSku", new { nInventoryID = nid.ToString() }, admin)["value"]["Table"][0]["id"]);
                Assert.Equal(sku, (int)Site.Ajax(Edit, "GetSkuChild", new { skuID = sku.ToString() }, admin)["value"]["Table"][0]["idnsku"]);

                Site.Ajax(Edit, "UpdateNpriceRange", new { npriceRangeID = range.ToString(), price = "12.5", range = "1-19", convertPrice = "" }, admin);
                // Joining range and price in one query checks both columns with a single read.
                Assert.Equal("1-19 12.5", Site.Scalar("select range || ' ' || price from npricerange where id = @p0", range));
                // "13元" is not a number, so the call answers with an "error" member instead of a
                // value.
                Assert.NotNull(Site.Ajax(Edit, "UpdateNpriceRange", new { npriceRangeID = range.ToString(), price = "13元", range = "1-19", convertPrice = "" }, admin)["error"]);
                Site.Ajax(Edit, "UpdateNProductFeature", new { nProductFeatureID = feature.ToString(), mValues = "", name = "颜色", mValue = "蓝" }, admin);
                Assert.Equal("蓝", Site.Scalar("select mvalue from nproductfeature where id = @p0", feature));
                Site.Ajax(Edit, "UpdateNInventory", new { id = nid.ToString(), title = "标题" + t, content = "<p>好&nbsp;</p>", unit = "件", priceUnit = "元" }, admin);
                // The content is stored with "&" removed and "<" and ">" escaped. So
                // "<p>好&nbsp;</p>" becomes "&lt;p&gt;好nbsp;&lt;/p&gt;".
                Assert.Equal("标题" + t + " &lt;p&gt;好nbsp;&lt;/p&gt; 件", Site.Scalar("select subject || ' ' || details || ' ' || unit from ninventory where id = @p0", nid));
                // The update also sets ts to a positive number.
                Assert.True((long)Site.Scalar("select ts from ninventory where id = @p0", nid) > 0);
                // A null content fails and answers an "error" member.
                Assert.NotNull(Site.Ajax(Edit, "UpdateNInventory", new { id = nid.ToString(), title = "标题" + t, content = (string)null, unit = "件", priceUnit = "元" }, admin)["error"]);
            }
        }

        /// <summary>
        /// Repeats the product edit jobs through ProductEdit.ashx, chosen by the flag query value.
        /// The handler answers plain text: "True" for booleans and JSON objects for the word and
        /// inventory reads.
        /// </summary>
        [Fact]
        public void ProductEditHandlerDoesTheSameJobs()
        {
            string t = Tag();
            string bind = Path.Combine(Site.Src, "qyweibo");
            try
            {
                using (HttpClient admin = Site.LoggedIn())
                {
                    const string H = "/pages/ashx/Product/ProductEdit.ashx?flag=";
                    // This "0" depends on ProPathEdit.txt being absent, which the other tests
                    // ensure by deleting it in their finally blocks.
                    Assert.Equal("0", admin.GetStringAsync(H + "GetContentsConfig").Result);
                    Assert.Equal("@@.html", admin.GetStringAsync(H + "GetContents&pid=&txtProductName=" + Uri.EscapeDataString("把手" + t)).Result);

                    int pid = AddProduct(admin, "ProductName=\"把手" + t + "\" Contents=\"bs" + t + ".html\"");
                    // As on the page, this saves for the product just inserted. In mode 2 an empty
                    // behind part is stored as "铜"+t+"| ".
                    Assert.Equal("True", admin.GetStringAsync(H + "SaveProLtWords&isFront=2&ltwordsfront=" + Uri.EscapeDataString("铜" + t) + "&ltwordsbehind=").Result);
                    Assert.Equal("{\"LtWords\":\"铜" + t + "| \",\"IsFront\":\"2\"}", admin.GetStringAsync(H + "GetLtWords&pid=" + pid).Result);
                    Assert.Equal("1", admin.GetStringAsync(H + "CheckLtWords&ltWords=" + Uri.EscapeDataString("铜" + t + "| ")).Result);
                    Assert.Equal("True", admin.GetStringAsync(H + "UpdateProLtWords&isFront=0&pid=" + pid + "&ltwordsfront=" + Uri.EscapeDataString("锌" + t) + "&ltwordsbehind=").Result);
                    Assert.Equal("{\"LtWords\":\"锌" + t + "\",\"IsFront\":\"0\"}", admin.GetStringAsync(H + "GetLtWords&pid=" + pid).Result);

                    // 1688 橱窗数据: 数据本身, 不是 "System.Data.DataSet"
                    Assert.Equal("{\"Table\":[]}", admin.GetStringAsync(H + "GetNInventory&pid=" + pid).Result);
                    Site.Scalar("insert into ninventory (idproduct, unit) values (@p0, '套')", pid);
                    Assert.Equal("套", (string)JObject.Parse(admin.GetStringAsync(H + "GetNInventory&pid=" + pid).Result)["Table"][0]["unit"]);

                    // SqlServer 库的链接是类别目录下的静态页名 (与产品页的 PWeiBo 一致)
                    File.WriteAllText(bind, "<NewDataSet><Table><username>h" + t + "</username></Table></NewDataSet>");
                    Assert.Equal("True", admin.GetStringAsync(H + "PWeiBo").Result);
                    // The product has no categories and no remark, so the link is Host +
                    // "/supply/" + page name + "/", and the text has nothing between ":" and
                    // "...".
                    Assert.Equal("把手" + t + ":...(" + Site.Host + "/supply/bs" + t + ".html/)", Site.Scalar("select text from weibopost where username = @p0", "h" + t));
                }
            }
            finally
            {
                File.Delete(bind);
            }
        }

        /// <summary>
        /// Checks the folder-name rule for categories and keeps long-tail words for a new category
        /// in the same way the product page does.
        /// </summary>
        [Fact]
        public void CategoryEditChecksTheFolderNameAndKeepsCategoryWords()
        {
            string t = Tag();
            using (HttpClient admin = Site.LoggedIn())
            {
                // "pages" is already a site folder, so it is refused. A fresh tagged name is
                // accepted.
                Assert.False((bool)Site.Ajax(TypeEdit, "ValidMl", new { name = "pages" }, admin)["value"]);
                Assert.True((bool)Site.Ajax(TypeEdit, "ValidMl", new { name = "fl" + t }, admin)["value"]);

                Assert.Equal(1, (int)Site.Ajax(Factory, "CPostData", new { xml = "<ProductType TypeName=\"分类" + t + "\" Contents=\"fl" + t + "\" ParentID=\"0\" IsDel=\"0\" OperateType=\"1\" />" }, admin)["value"]);
                int tid = Convert.ToInt32(Site.Scalar("select id from producttype where contents = @p0", "fl" + t));
                // There is no id here, so the words attach to the category just inserted, which is
                // why GetLtWords is read with tid.
                Assert.True((bool)Site.Ajax(TypeEdit, "SaveProLtWords", new { ltwordsfront = "", ltwordsbehind = "类词" + t, isFront = 2 }, admin)["value"]);
                Assert.Equal(" |类词" + t, (string)Site.Ajax(TypeEdit, "GetLtWords", new { pid = tid }, admin)["value"]);
                Assert.Equal("2", (string)Site.Ajax(TypeEdit, "GetLtWordsType", new { pid = tid }, admin)["value"]);
                Assert.Equal(1, (int)Site.Ajax(TypeEdit, "CheckLtWords", new { ltWords = " |类词" + t }, admin)["value"]);
                // A lone space matches no stored words, so the check answers 0.
                Assert.Equal(0, (int)Site.Ajax(TypeEdit, "CheckLtWords", new { ltWords = " " }, admin)["value"]);
                Assert.True((bool)Site.Ajax(TypeEdit, "UpdateProLtWords", new { pid = tid, ltwordsfront = "新" + t, ltwordsbehind = "词", isFront = 1 }, admin)["value"]);
                Assert.Equal("新" + t + "词", (string)Site.Ajax(TypeEdit, "GetLtWords", new { pid = tid }, admin)["value"]);

                string page = admin.GetStringAsync("/pages/Products/ProType_edit.aspx").Result;
                Assert.Contains("/ajaxpro/nest.admin.pages.Products.ProType_edit,nest.admin.ashx", page);
                Assert.Contains("class=\"navigater\"", page);
            }
        }

        /// <summary>
        /// The picture viewer must expose the newest company row's cid and site url, plus the image
        /// server base, in hidden fields.
        /// </summary>
        [Fact]
        public void PictureViewerGetsTheSiteAndImageServer()
        {
            using (HttpClient admin = Site.LoggedIn())
            {
                string page = admin.GetStringAsync("/pages/Products/ProPicShow.aspx?id=1").Result;
                string cid = Convert.ToString(Site.Scalar("select cid from company order by id desc limit 1"));
                string url = Convert.ToString(Site.Scalar("select url from company order by id desc limit 1"));
                Assert.Contains("id=\"hdCid\" type=\"hidden\" value=\"" + cid + "\"", page);
                Assert.Contains("id=\"hdPicUrl\" type=\"hidden\" value=\"" + Site.Root + "/vendor/cmsimgshow/\"", page);
                Assert.Contains("id=\"hdSiteUrl\" type=\"hidden\" value=\"" + url + "\"", page);
            }
        }
    }
}
