/*
 * Serves search results from a file cache keyed by the keyword. A cached HTML file under
 * /seach/Cache/ that is under 24 hours old is written back as is; otherwise doSearch.aspx runs
 * in-process through Server.Execute, and its output is sent and stored as the new cache file.
 */
using System;
using System.Web;
using System.Configuration;
using nest.admin.pages;

namespace nest.admin.Seach
{
    public partial class index : System.Web.UI.Page
    {

        public int sitetype = Convert.ToInt32(ConfigurationManager.AppSettings["sitetype"] == null || ConfigurationManager.AppSettings["sitetype"] == "0" ? "0" : "1");
        protected void Page_Load(object sender, EventArgs e)
        {
            string filepath=string.Empty;

            // Only an empty k redirects home; a missing k falls through and gives a file named
            // just ".html".
            if (Request["k"] == "")
                Response.Redirect("/",true);
            else
                filepath=HttpContext.Current.Server.MapPath("/seach/Cache/") + Request.QueryString["k"] + ".html";

            // Any exception while reading, executing or writing is swallowed, so the response
            // keeps whatever was written before it.
            try
            {
                // A k such as "../x" resolves outside the cache folder, so results are still
                // rendered but never read from or written to disk.
                bool cacheable = IsInCacheFolder(filepath);
                // A file written at 09:00 is served until 09:00 the next day.
                if (cacheable && System.IO.File.Exists(filepath) && (new System.IO.FileInfo(filepath)).LastWriteTime.AddHours(24) > DateTime.Now)
                {
                    Response.Write(CGenerate.ReadFromFile(filepath));
                }
                else
                {
                    using (System.IO.StringWriter outputWriter = new System.IO.StringWriter())
                    {
                        HttpContext.Current.Server.Execute("/seach/doSearch.aspx?k=" + Request["k"] + "&date=" + Uri.EscapeDataString(DateTime.Now.ToString()), outputWriter);
                        if (cacheable)
                        {
                            CGenerate.WriteToFile(outputWriter.ToString(), filepath);
                        }
                        Response.Write(outputWriter.ToString());
                    }
                }
            }
            catch { 
            }
        }

        /// <summary>
        /// True only when the resolved full path starts with the cache folder path, compared
        /// without case; the added trailing separator stops a sibling folder such as Cache2 from
        /// matching.
        /// </summary>
        private static bool IsInCacheFolder(string filepath)
        {
            string baseDir = System.IO.Path.GetFullPath(HttpContext.Current.Server.MapPath("/seach/Cache/"));
            if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                baseDir += System.IO.Path.DirectorySeparatorChar;
            string fullPath = System.IO.Path.GetFullPath(filepath);
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
