using System;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Npgsql;

namespace nest.admin.Tests
{
    /// <summary>
    /// The started site (http://127.0.0.1:8080/) and its database.
    /// </summary>
    public static class Site
    {
        public const string Root = "http://127.0.0.1:8080";
        public static readonly string Src = FindSrc();

        private static string FindSrc()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!System.IO.File.Exists(System.IO.Path.Combine(dir, "run.sh")))
            {
                dir = System.IO.Path.GetDirectoryName(dir);
            }
            return System.IO.Path.Combine(dir, "src");
        }

        public const string Conn = "Server=127.0.0.1;Database=nestcms;User Id=nest;Password=nest";

        public static HttpClient Client(string userAgent = null, CookieContainer cookies = null)
        {
            HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = cookies ?? new CookieContainer() })
            {
                BaseAddress = new Uri(Root),
                Timeout = TimeSpan.FromMinutes(5)
            };
            if (userAgent != null)
            {
                client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", userAgent);
            }
            return client;
        }

        public static string Get(string path)
        {
            using (HttpClient client = Client())
            {
                return client.GetStringAsync(path).Result;
            }
        }

        /// <summary>POST an AjaxPro call and return the parsed answer ({"value":...} or {"error":...}).</summary>
        public static JObject Ajax(string type, string method, object args, HttpClient client = null)
        {
            HttpClient c = client ?? Client();
            try
            {
                HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, "/ajaxpro/" + type + ",nest.admin.ashx");
                req.Headers.Add("X-AjaxPro-Method", method);
                req.Content = new StringContent(JObject.FromObject(args).ToString(), Encoding.UTF8, "text/plain");
                HttpResponseMessage resp = c.SendAsync(req).Result;
                return JObject.Parse(resp.Content.ReadAsStringAsync().Result);
            }
            finally
            {
                if (client == null)
                {
                    c.Dispose();
                }
            }
        }

        /// <summary>A client whose session has logged in through the login page's AjaxMethod (behind the licence check).</summary>
        public static HttpClient LoggedIn(string user = "admin", string password = "nestcms")
        {
            HttpClient client = Client();
            JObject answer = Ajax("nest.admin.pages.css.Tow_pages.LoginfrmCube", "CheckLoginData", new { UserID = user, Password = password }, client);
            if ((int)answer["value"] != 1)
            {
                throw new InvalidOperationException("login failed: " + answer);
            }
            return client;
        }

        /// <summary>Posts a WebForms page back: GET it, then POST its hidden state fields with the given fields.</summary>
        public static string Postback(HttpClient client, string path, System.Collections.Generic.IDictionary<string, string> fields)
        {
            string page = client.GetStringAsync(path).Result;
            System.Collections.Generic.Dictionary<string, string> form = new System.Collections.Generic.Dictionary<string, string>();
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(page, "<input type=\"hidden\" name=\"(__[A-Z]+)\" id=\"\\1\" value=\"([^\"]*)\""))
            {
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            }
            foreach (var f in fields)
            {
                form[f.Key] = f.Value;
            }
            HttpResponseMessage resp = client.PostAsync(path, new FormUrlEncodedContent(form)).Result;
            return resp.StatusCode == HttpStatusCode.Found ? "Location: " + resp.Headers.Location : resp.Content.ReadAsStringAsync().Result;
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(Conn))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                conn.Open();
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("p" + i, values[i]);
                }
                return cmd.ExecuteScalar();
            }
        }
    }
}
