/*
 * Drives the 1688 sync handler with form posts and checks three things: its JSON replies, the
 * authorization XML it writes tokens and end times into, and the products and alioffer tables.
 * Before any publish, a test saves an app key, follows the check-token URL through a sign-in to
 * get a code, and saves the token with that code; this is the order the handler needs. The
 * constructor keeps the XML file's shipped text and Dispose writes it back. That stops tokens and
 * end times edited by one test from reaching the next. The shared collection keeps these tests
 * from running at the same time as others that touch site files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace nest.admin.Tests
{
    /// <summary>Publishing the site's products to a 1688 shop: /pages/ashx/SyncDataToAli.ashx and /pages/AliAuthorization.xml.</summary>
    [Collection("site files")]
    public class AliSyncTests : IDisposable
    {
        /// <summary>
        /// Path of the authorization XML; tests read and rewrite its accesstoken, atendtime and
        /// rtendtime nodes directly.
        /// </summary>
        private readonly string xml = Path.Combine(Site.Src, "pages", "AliAuthorization.xml");
        private readonly string shipped;

        public AliSyncTests()
        {
            // xUnit builds a new instance for each test, so this snapshot is taken before every
            // test.
            shipped = File.ReadAllText(xml);
        }

        public void Dispose()
        {
            // Restores the snapshot after every test, undoing token saves and the end times forced
            // into the past.
            File.WriteAllText(xml, shipped);
        }

        /// <summary>
        /// Posts the fields as a form and returns the first element of the JSON array in the reply.
        /// Fields are name/value pairs, so an odd count throws IndexOutOfRangeException on the last
        /// name, and a repeated name keeps the later value.
        /// </summary>
        private static JObject Sync(HttpClient client, params string[] fields)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            for (int i = 0; i < fields.Length; i += 2)
            {
                form[fields[i]] = fields[i + 1];
            }
            // A reply that is not a JSON array fails here, which is why the empty reply for an
            // unknown method is read without this helper.
            return (JObject)JArray.Parse(client.PostAsync("/pages/ashx/SyncDataToAli.ashx", new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result)[0];
        }

        /// <summary>App key saved, then the token got through the 1688 sign-in (as from the product list's authorization).</summary>
        private static string Authorized(HttpClient client, string login)
        {
            // The app key is built from the login, so each test signs in under its own key.
            Sync(client, "method", "saveappkey", "appkey", "app" + login, "secretkey", "secret");
            // The check-token reply carries the authorize URL; signing in there with the login
            // returns the redirect URL holding the code.
            string back = Ali.SignIn(client, (string)Sync(client, "method", "checktoken", "ids", "1|")["url"], login);
            // The code runs from "code=" up to the next "&" or the end of the redirect URL.
            Assert.Equal("true", (string)Sync(client, "method", "savetoken", "code", Regex.Match(back, "code=([^&]+)").Groups[1].Value)["state"]);
            return back;
        }

        private static string Node(string file, string name)
        {
            // Regex, not an XML parser: it returns the text of the first matching element, or ""
            // when the element is missing or holds a child tag.
            return Regex.Match(File.ReadAllText(file), "<" + name + ">([^<]*)</" + name + ">").Groups[1].Value;
        }

        [Fact]
        public void AppKeyAndTokenAreSavedThroughThe1688SignIn()
        {
            using (HttpClient client = Site.Client())
            {
                // The shipped file holds no app key yet.
                Assert.Equal("", (string)Sync(client, "method", "checkappkey")["AppKey"]);
                Assert.Equal("true", (string)Sync(client, "method", "saveappkey", "appkey", "app1", "secretkey", "secret1")["state"]);
                Assert.Equal("secret1", (string)Sync(client, "method", "checkappkey")["SecretKey"]);

                // The ids come back as the state parameter of the authorize URL, so the product
                // list can tell which products were waiting.
                JObject check = Sync(client, "method", "checktoken", "ids", "7|8|");
                Assert.Equal("notoken", (string)check["state"]);
                string url = (string)check["url"];
                // client_id is the saved app key, and the redirect target is the product list.
                Assert.StartsWith(Site.Root + "/vendor/1688/auth/authorize.htm?client_id=app1&site=china&redirect_uri=" + Site.Root + "/pages/Products/Products_list.aspx&state=7|8|", url);
                string back = Ali.SignIn(client, url, Ali.NewLogin());
                Assert.StartsWith(Site.Root + "/pages/Products/Products_list.aspx?code=", back);

                // An unknown code gives a failure message instead of a state.
                Assert.Equal("令牌获取失败", (string)Sync(client, "method", "savetoken", "code", "wrong")["msg"]);
                Assert.Equal("true", (string)Sync(client, "method", "savetoken", "code", Regex.Match(back, "code=([^&]+)").Groups[1].Value)["state"]);
                // The saved access token is 32 characters long.
                Assert.Equal(32, Node(xml, "accesstoken").Length);
                Assert.Equal("havetoken", (string)Sync(client, "method", "checktoken", "ids", "7|")["state"]);
                // An unknown method gets an empty body.
                Assert.Equal("", client.PostAsync("/pages/ashx/SyncDataToAli.ashx", new FormUrlEncodedContent(new Dictionary<string, string> { { "method", "x" } })).Result.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void ProductsArePublishedIntoTheChosenCategoryAndModifiedOnTheNextSync()
        {
            string login = Ali.NewLogin();
            // The remark is stored %u-escaped; the offer's details expected below hold it
            // unescaped.
            object id = Site.Scalar("insert into products (productname, price, remark) values ('发布阀门', 25.5, '%u4F18%u8D28%u9600%u95E8') returning id");
            using (HttpClient client = Site.Client())
            {
                Authorized(client, login);
                string ids = id + "|";
                // Without a categoryId the publish reports false.
                Assert.Equal("false", (string)Sync(client, "method", "syncdatatoali", "ids", ids)["state"]);
                Assert.Equal("true", (string)Sync(client, "method", "syncdatatoali", "ids", ids, "categoryId", "1031")["state"]);
                string offer = (string)Site.Scalar("select aliofferid from products where id = @p0", id);
                // The offer takes its subject from the product name and its price from the
                // product. Its price ranges end in that price, and it is filed under the chosen
                // category.
                Assert.Equal("发布阀门|优质阀门|25.5|10:25.5|1031", Site.Scalar("select subject || '|' || details || '|' || price || '|' || priceranges || '|' || categoryid " +
                    "from alioffer where offerid::text = @p0 and loginid = @p1", offer, login));

                Site.Scalar("update products set productname = '发布阀门二代' where id = @p0", id);
                // The second sync finds the saved aliofferid and modifies that offer instead of
                // publishing another one.
                Assert.Equal("true", (string)Sync(client, "method", "syncdatatoali", "ids", ids, "categoryId", "1031")["state"]);
                Assert.Equal(offer, Site.Scalar("select aliofferid from products where id = @p0", id));
                // string_agg over all of this login's offers yields a single subject, so no second
                // offer was created.
                Assert.Equal("发布阀门二代", Site.Scalar("select string_agg(subject, ',') from alioffer where loginid = @p0", login));

                // A double quote in the name must reach the offer subject intact.
                Site.Scalar("update products set productname = '2\" 阀门' where id = @p0", id);
                Assert.Equal("true", (string)Sync(client, "method", "syncdatatoali", "ids", ids, "categoryId", "1031")["state"]);
                Assert.Equal("2\" 阀门", Site.Scalar("select string_agg(subject, ',') from alioffer where loginid = @p0", login));
            }
        }

        [Fact]
        public void AnExpiredAccessTokenIsRefreshedBeforePublishingAndAnExpiredRefreshTokenAsksForSignIn()
        {
            object id = Site.Scalar("insert into products (productname, price) values ('刷新钢管', 3) returning id");
            using (HttpClient client = Site.Client())
            {
                Authorized(client, Ali.NewLogin());
                string old = Node(xml, "accesstoken");
                // The trailing "<" ties the replacement to the element's text, moving only the
                // access-token end time into the past.
                File.WriteAllText(xml, File.ReadAllText(xml).Replace("<atendtime>" + Node(xml, "atendtime") + "<", "<atendtime>2001-01-01 00:00:00<"));
                // Publishing still succeeds because the handler refreshes the expired access token
                // first.
                Assert.Equal("true", (string)Sync(client, "method", "syncdatatoali", "ids", id + "|", "categoryId", "7")["state"]);
                Assert.NotEqual(old, Node(xml, "accesstoken"));
                // The new access token is valid for more than seven hours from now.
                Assert.True(DateTime.Parse(Node(xml, "atendtime")) > DateTime.Now.AddHours(7));

                // Once the refresh token has expired too, check-token reports notoken, which sends
                // the user through sign-in again.
                File.WriteAllText(xml, File.ReadAllText(xml).Replace("<rtendtime>" + Node(xml, "rtendtime") + "<", "<rtendtime>2001-01-01 00:00:00<"));
                Assert.Equal("notoken", (string)Sync(client, "method", "checktoken", "ids", "1|")["state"]);
            }
        }
    }
}
