/*
 * Calls the generic data layer the way the page scripts do, through Site.Ajax, and checks the
 * effect in the database with Site.Scalar. CPostData takes XML whose elements name a table, whose
 * attributes name columns and whose OperateType picks insert (1), update (2) or delete (3).
 * CGetData takes the same shape as a filter and answers with one JSON table per element.
 * BasePage's GetIdentity and GetExceptionInfo report on the call made just before them, so each is
 * called straight after that call. Rows carry a Unique suffix so that rows left by earlier runs do
 * not change the counts.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>CFactory.CGetData/CPostData and the BasePage AjaxMethods, called as the page scripts call them (AjaxPro).</summary>
    [Collection("site files")]
    public class DataLayerTests
    {
        private const string Factory = "BusinessRules.CFactory";
        private const string BasePage = "nest.admin.pages.BasePage";

        /// <summary>
        /// Fails the test on any AjaxPro error first. The value is an object with one property per
        /// result table, in query order, so table 1 picks the rows of the second element.
        /// </summary>
        private static JArray Rows(JObject answer, int table = 0)
        {
            Assert.Null(answer["error"]);
            return (JArray)((JObject)answer["value"]).Properties().ElementAt(table).Value;
        }

        private static JArray Get(string xml, int table = 0)
        {
            return Rows(Site.Ajax(Factory, "CGetData", new { xml }), table);
        }

        /// <summary>
        /// The value is 1 when every command in the XML was applied and 0 when the batch failed, as
        /// the assertions below show.
        /// </summary>
        private static int Post(string xml)
        {
            return (int)Site.Ajax(Factory, "CPostData", new { xml })["value"];
        }

        /// <summary>
        /// Eight hex digits of a new GUID, e.g. "插入" + "3fa2c1d0", so contains filters match only
        /// this test's rows.
        /// </summary>
        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Fact]
        public void InsertUpdateDeleteAndIdentity()
        {
            string title = Unique("插入");
            Assert.Equal(1, Post("<CCommonRule><News title=\"" + title + "\" IsDel=\"0\" OperateType=\"1\"/></CCommonRule>"));
            // The identity of the row just inserted comes back as a string, hence int.Parse below.
            string id = (string)Site.Ajax(BasePage, "GetIdentity", new { })["value"];
            Assert.Equal(title, (string)Site.Scalar("select title from news where id = @p0", int.Parse(id)));

            // A bare News root without the CCommonRule wrapper is accepted as well.
            Assert.Equal(1, Post("<News ID=\"" + id + "\" title=\"" + title + "改\" OperateType=\"2\"/>"));
            Assert.Equal(title + "改", (string)Site.Scalar("select title from news where id = @p0", int.Parse(id)));

            Assert.Equal(1, Post("<News ID=\"" + id + "\" OperateType=\"3\"/>"));
            // Scalar gives null once the row no longer exists.
            Assert.Null(Site.Scalar("select title from news where id = @p0", int.Parse(id)));
        }

        [Fact]
        public void CommandsUnderOneRootRunTogetherOrNotAtAll()
        {
            string title = Unique("事务");
            // The second element names a column the table lacks, so the whole batch fails and the
            // first row is not kept either.
            Assert.Equal(0, Post("<CCommonRule><News title=\"" + title + "\" OperateType=\"1\"/><News nosuchcolumn=\"1\" OperateType=\"1\"/></CCommonRule>"));
            // count(*) comes back as a 64-bit value, hence the cast to long.
            Assert.Equal(0L, (long)Site.Scalar("select count(*) from news where title = @p0", title));
            string message = (string)Site.Ajax(BasePage, "GetExceptionInfo", new { })["value"];
            Assert.Contains("nosuchcolumn", message);
        }

        [Fact]
        public void FiltersMatchTextByContainsNumbersExactlyAndEqualsSignExactly()
        {
            string word = Unique("过滤");
            // One row ends in 一 and is live (IsDel 0); the other starts with 二 and is marked
            // deleted.
            Post("<CCommonRule><News title=\"" + word + "一\" IsDel=\"0\" OperateType=\"1\"/><News title=\"二" + word + "\" IsDel=\"1\" OperateType=\"1\"/></CCommonRule>");
            // A text value matches by contains, so both rows come back; a numeric column such as
            // IsDel is compared exactly.
            Assert.Equal(2, Get("<News title=\"" + word + "\"/>").Count);
            Assert.Single(Get("<News title=\"" + word + "\" IsDel=\"0\"/>"));
            // A leading = demands the whole title: the bare word matches neither row, while the
            // full title matches one.
            Assert.Empty(Get("<News title=\"=" + word + "\"/>"));
            Assert.Single(Get("<News title=\"=" + word + "一\"/>"));
            // The Search prefix still reaches the title column and finds only the row that starts
            // with 二.
            Assert.Single(Get("<News SearchTitle=\"二" + word + "\"/>"));

            // needitem picks the columns; the JSON keys come back in lower case.
            int id = (int)Get("<News title=\"=" + word + "一\" needitem=\"ID\"/>")[0]["id"];
            // Adds a row whose id contains the first id's digits: for id 42 it is 425. A contains
            // match on ID would find both rows, so the single result shows that ID is matched
            // exactly.
            Site.Scalar("insert into news (id, title) values (@p0, @p1)", id * 10 + 5, word + "十");
            JArray byId = Get("<News ID=\"" + id + "\" needitem=\"ID,title\"/>");
            Assert.Single(byId);
            Assert.Equal(word + "一", (string)byId[0]["title"]);
        }

        [Fact]
        public void IdsPagingOrderAndSeveralTablesUnderOneRoot()
        {
            string word = Unique("分页");
            for (int i = 1; i <= 5; i++)
            {
                Post("<News title=\"" + word + i + "\" IsDel=\"0\" OperateType=\"1\"/>");
            }
            JArray all = Get("<News title=\"" + word + "\" needitem=\"ID,title\" orderby=\"ID asc\"/>");
            Assert.Equal(5, all.Count);
            // pageindex counts from 1: with pagesize 2, page 2 holds the third and fourth rows by
            // ID.
            JArray page2 = Get("<News title=\"" + word + "\" needitem=\"ID,title\" orderby=\"ID asc\" pagesize=\"2\" pageindex=\"2\"/>");
            Assert.Equal(new[] { word + "3", word + "4" }, page2.Select(r => (string)r["title"]).ToArray());
            // Without pageindex the first page is taken, so descending order with one row per page
            // gives the last insert.
            Assert.Equal(word + "5", (string)Get("<News title=\"" + word + "\" orderby=\"ID desc\" pagesize=\"1\"/>")[0]["title"]);

            JArray picked = Get("<News ids=\"" + all[0]["id"] + "," + all[2]["id"] + "\" needitem=\"title\" orderby=\"ID\"/>");
            Assert.Equal(new[] { word + "1", word + "3" }, picked.Select(r => (string)r["title"]).ToArray());

            // A root with two children runs both queries, each with its own needitem and paging,
            // and returns their tables in that order.
            JObject two = Site.Ajax(Factory, "CGetData", new { xml = "<query><News ids=\"" + all[1]["id"] + "\" needitem=\"title\"/><Company needitem=\"url,cid\" pagesize=\"1\"/></query>" });
            Assert.Equal(word + "2", (string)Rows(two, 0)[0]["title"]);
            Assert.Equal(Site.Scalar("select url from company order by id limit 1"), (string)Rows(two, 1)[0]["url"]);
            // An expression in needitem goes into the select list; the two quoted strings come
            // back joined under the alias path.
            Assert.Equal("/uploads/cp/x.jpg", (string)Get("<News ids=\"" + all[1]["id"] + "\" needitem=\"'/uploads/cp/'+'x.jpg' as path\"/>")[0]["path"]);
        }

        [Fact]
        public void AQueryErrorIsReportedByGetExceptionInfo()
        {
            // An unknown table gives a null value rather than an error field, and its message is
            // kept for GetExceptionInfo.
            JObject answer = Site.Ajax(Factory, "CGetData", new { xml = "<NoSuchTable/>" });
            Assert.Equal(JTokenType.Null, answer["value"].Type);
            Assert.Contains("NoSuchTable", (string)Site.Ajax(BasePage, "GetExceptionInfo", new { })["value"]);
        }

        [Fact]
        public void ChineseNameBecomesAUniquePinyinSlug()
        {
            // Each Chinese word becomes the first pinyin letters of its characters, the words are
            // joined by a hyphen, and the ! is dropped.
            string slug = (string)Site.Ajax(BasePage, "GetChnCharInfo", new { m = "钢管 厂家!", entity = "ProductType", id = "" })["value"];
            Assert.Equal("gg-cj", slug);
            Site.Scalar("insert into producttype (typename, contents, isdel) values ('钢管', 'gg-cj', 0)");
            int top = Convert.ToInt32(Site.Scalar("select max(id) from producttype where isdel = 0"));
            // Once gg-cj is taken, the new slug gets the highest live id plus one; for example, a
            // max id of 57 gives gg-cj58.
            string second = (string)Site.Ajax(BasePage, "GetChnCharInfo", new { m = "钢管 厂家", entity = "ProductType", id = "" })["value"];
            Assert.Equal("gg-cj" + (top + 1), second);

            string name = "g" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Site.Scalar("insert into producttype (typename, contents, isdel) values (@p0, @p0, 0)", name);
            string other = Convert.ToString(Site.Scalar("insert into producttype (typename, contents, isdel) values (@p0, @p0, 0) returning id", name + "z"));
            // When an id is passed and the slug is already held by another row, that id is
            // appended instead of max id plus one, so the row other gets name followed by its own
            // id.
            Assert.Equal(name + other, (string)Site.Ajax(BasePage, "GetChnCharInfo", new { m = name, entity = "ProductType", id = other })["value"]);
        }

        [Fact]
        public void UpdateCDataCacheMakesTheCachedSiteDataReload()
        {
            string map = System.IO.Path.Combine(Site.Src, "pages", "company", "CompanyMap.txt");
            System.IO.File.WriteAllText(map, "120.1,30.2");
            try
            {
                Site.Scalar("update company set phone = '0571-1111'");
                // Refills the cached company data, so the page shows the new phone.
                Site.Ajax(BasePage, "UpdateCDataCache", new { nodename = "company" });
                Assert.Contains("0571-1111", Site.Get("/pages/company/CompanyMapInfo.aspx"));
                Site.Scalar("update company set phone = '0571-2222'");
                // A database change alone leaves the cached value on the page.
                Assert.Contains("0571-1111", Site.Get("/pages/company/CompanyMapInfo.aspx"));
                // The node name is matched regardless of case, and a successful refresh answers an
                // empty string.
                Assert.Equal("", (string)Site.Ajax(BasePage, "UpdateCDataCache", new { nodename = "Company" })["value"]);
                Assert.Contains("0571-2222", Site.Get("/pages/company/CompanyMapInfo.aspx"));
            }
            finally
            {
                System.IO.File.Delete(map);
            }
        }
    }
}
