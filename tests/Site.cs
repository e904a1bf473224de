/*
 * Helpers for the tests to reach the running site over HTTP and its PostgreSQL database. Client
 * builds an HttpClient with its own cookie jar and no automatic redirects. Ajax, LoggedIn,
 * Postback and Location all send through such a client, so a session cookie set by one call
 * carries into the next when the same client is passed on. LoggedIn calls Ajax and returns its
 * client still holding the login session. Scalar opens a new connection for each query.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Npgsql;

namespace nest.admin.Tests
{
    /// <summary>
    /// The started site (http://127.0.0.1:8080/) and its database.
    /// </summary>
    public static class Site
    {
        public const string Host = "127.0.0.1:8080";
        public const string Root = "http://" + Host;
        /// <summary>
        /// Computed once, when the class is first used; tests combine it with upload paths to find
        /// files the site saved.
        /// </summary>
        public static readonly string Src = FindSrc();

        /// <summary>
        /// Walks up from the test binaries' folder until one holds run.sh, then answers that
        /// folder's src subfolder; run.sh must exist in BaseDirectory or one of its ancestors.
        /// </summary>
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

        /// <summary>
        /// Redirects are not followed, so a 302 stays visible to Postback and Location. Passing one
        /// CookieContainer to several clients lets them share a session; otherwise each client
        /// starts with an empty jar.
        /// </summary>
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

        /// <summary>
        /// One-off GET with a throwaway client and no session; GetStringAsync throws on any
        /// non-success status, a 302 included.
        /// </summary>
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
            // A caller's client is reused so its session cookies go with the call, and it is left
            // open; only a client made here is disposed in finally.
            HttpClient c = client ?? Client();
            try
            {
                // The type is named in the URL and the method in a header, and the arguments go as
                // a JSON object posted as plain text.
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
            // Any answer other than value 1 throws, so callers never get a client without a login.
            if ((int)answer["value"] != 1)
            {
                throw new InvalidOperationException("login failed: " + answer);
            }
            return client;
        }

        /// <summary>Posts a WebForms page back as a browser does: the hidden fields of page (already fetched; null: GET path; "": none)
        /// with the given fields (a dictionary or an object's properties), the event target and argument of a script postback, and a
        /// file part when fileField is given (empty when file is null). Answers the body, or "Location: ..." for a redirect.</summary>
        public static string Postback(HttpClient client, string path, object fields, string page = null, string eventTarget = null, string eventArgument = "",
            string fileField = null, string fileName = "", byte[] file = null)
        {
            // A null page costs an extra GET for fresh hidden fields such as view state; an empty
            // page skips both the GET and the hidden fields.
            page = page ?? client.GetStringAsync(path).Result;
            Dictionary<string, string> form = new Dictionary<string, string>();
            // An input counts only if its type is written exactly as type="hidden". One without a
            // name is skipped, and a later input with the same name overwrites an earlier one.
            foreach (Match m in Regex.Matches(page, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                string name = Regex.Match(m.Value, "name=\"([^\"]+)\"").Groups[1].Value;
                if (name != "")
                {
                    form[name] = WebUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value);
                }
            }
            if (eventTarget != null)
            {
                form["__EVENTTARGET"] = eventTarget;
                form["__EVENTARGUMENT"] = eventArgument;
            }
            // A dictionary is used as is; any other object is flattened to property names and
            // values through JSON, and null adds nothing. These are applied last, so they win over
            // hidden fields of the same name.
            foreach (var f in fields as IDictionary<string, string> ?? JObject.FromObject(fields ?? new object()).ToObject<Dictionary<string, string>>())
            {
                form[f.Key] = f.Value;
            }
            HttpContent content = new FormUrlEncodedContent(form);
            // With a file field the same fields go as multipart parts, plus one octet-stream part.
            // A null file still sends an empty part, so a form expecting the file can be posted
            // without one.
            if (fileField != null)
            {
                MultipartFormDataContent multipart = new MultipartFormDataContent();
                foreach (var f in form)
                {
                    multipart.Add(new StringContent(f.Value), f.Key);
                }
                ByteArrayContent part = new ByteArrayContent(file ?? new byte[0]);
                part.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + fileField + "\"", FileName = "\"" + fileName + "\"" };
                multipart.Add(part);
                content = multipart;
            }
            HttpResponseMessage resp = client.PostAsync(path, content).Result;
            // Only 302 Found becomes a Location line; every other status, errors included, answers
            // its body.
            return resp.StatusCode == HttpStatusCode.Found ? "Location: " + resp.Headers.Location : resp.Content.ReadAsStringAsync().Result;
        }

        /// <summary>GETs path, which must redirect, and answers where to (unescaped).</summary>
        public static string Location(HttpClient client, string path)
        {
            HttpResponseMessage resp = client.GetAsync(path).Result;
            Xunit.Assert.Equal(HttpStatusCode.Found, resp.StatusCode);
            return Uri.UnescapeDataString(resp.Headers.Location.OriginalString);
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
