/*
 * Serves as the base class for admin pages. On init it registers itself and CFactory for AjaxPro
 * calls when the session holds UserData; otherwise it writes a script that sends the top window to
 * the index page and ends the response. Its Ajax methods return the current exception message and
 * the identity, build a pinyin-initial slug that is kept unique within an entity's contents
 * column, and set flags in CacheUpdate. It also appends to a daily log file, saves an uploaded
 * .txt or .html file of at most 1024000 bytes into the site root, and shows alert scripts.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using BusinessRules;
using CommonLibrary;
using Microsoft.International.Converters.PinYinConverter;

namespace nest.admin.pages
{
    public class BasePage : Page
    {
        protected override void OnInit(EventArgs e)
        {
            if (HttpContext.Current.Session["UserData"] != null)
            {
                AjaxPro.Utility.RegisterTypeForAjax(typeof(BasePage), this);
                AjaxPro.Utility.RegisterTypeForAjax(typeof(CFactory), this);
            }
            else
            {
                //未登录: 只输出跳转脚本, 不再呈现页面
                Response.Write("<script type=\"text/javascript\">window.top.location.href='/pages/index.aspx';</script>");
                // Response.End ends the request here, so base.OnInit below runs only when the
                // session holds UserData.
                Response.End();
            }
            base.OnInit(e);
        }

        public DataSet GetCompanyInfo()
        {
            DataSet ds = new DataSet();
            // Any exception from the data call is swallowed, and the caller then gets the empty
            // DataSet created above.
            try
            {
                string query = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao,CompanyName,Url\" orderby=\"ID desc\" />";
                ds = (DataSet)CFactory.CGetData(query);
            }
            catch (Exception)
            {
            }
            return ds;
        }

        [AjaxPro.AjaxMethod]
        public object GetExceptionInfo()
        {
            Exception ex = ExceptionHelper.Exception;
            // With no stored exception the text "no message" comes back; otherwise the message is
            // returned with a leading CRLF.
            return ex == null ? "no message" : "\r\n" + ex.Message;
        }

        [AjaxPro.AjaxMethod]
        public object GetIdentity()
        {
            return CommonClass.Identity;
        }

        /// <summary>
        /// 将中文转换为拼音首字母，并保证在实体中不重复
        /// </summary>
        [AjaxPro.AjaxMethod]
        public string GetChnCharInfo(string m, string entity, string id)
        {
            // Each character is mapped in place. A space becomes '-', a Chinese character becomes
            // the first letter of its first pinyin reading, and any other character that is not a
            // letter or digit is dropped. For example, "中文 A!" gives "ZW-A", which is lowercased
            // below to "zw-a".
            char[] chars = m.ToCharArray();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] == ' ')
                {
                    chars[i] = '-';
                }
                else
                {
                    if (ChineseChar.IsValidChar(chars[i]))
                    {
                        ChineseChar chineseChar = new ChineseChar(chars[i]);
                        chars[i] = chineseChar.Pinyins[0].ToCharArray()[0];
                    }
                    else if (!char.IsLetterOrDigit(chars[i]))
                    {
                        chars[i] = ' ';
                    }
                    // Characters blanked just above are skipped, so they vanish rather than
                    // appearing as spaces; only original spaces survive, as '-'.
                    if (chars[i].Equals(' '))
                    {
                        continue;
                    }
                }
                sb.Append(chars[i]);
            }
            string contents = sb.ToString().ToLower();
            // Loads the id and contents of the non-deleted rows of the caller-named entity.
            // checkContents takes row 0's id as the base for a new suffix, and the using block
            // disposes the DataSet afterwards.
            using (DataSet ds = (DataSet)CFactory.CGetData("<" + entity + " IsDel=\"0\" needitem=\"id,contents\" orderby=\"id desc\"/>"))
            {
                checkContents(ref contents, ds.Tables[0], id);
            }
            return contents;
        }

        [AjaxPro.AjaxMethod]
        public string UpdateCDataCache(string nodename)
        {
            // The name is lowercased first, so "News" and "NEWS" both match. An unknown name sets
            // no flag, and the method returns an empty string in every case; a null name throws.
            switch (nodename.ToLower())
            {
                case "company":
                    CacheUpdate.CompanyUpdate = true;
                    break;
                case "news":
                    CacheUpdate.NewsUpdate = true;
                    break;
                case "newstype":
                    CacheUpdate.NewsTypeUpdate = true;
                    break;
                case "producttype":
                    CacheUpdate.ProductTypeUpdate = true;
                    break;
                case "products":
                    CacheUpdate.ProductsUpdate = true;
                    break;
            }
            return string.Empty;
        }

        private void checkContents(ref string contents, DataTable source, string id)
        {
            bool changed = false;
            // Finds rows whose contents equal the slug, with single quotes doubled so the value
            // stays a valid DataTable filter literal.
            DataRow[] rows = source.Select("contents='" + contents.Replace("'", "''") + "'");
            // With a blank id (a new record), a clash appends row 0's id plus one. For example,
            // "zw" with row 0 id 41 becomes "zw42". The id column must hold Int32 values for this
            // cast.
            if (id.Trim().Equals("") && rows.Length > 0)
            {
                contents = contents + ((int)source.Rows[0]["id"] + 1);
                changed = true;
            }
            // With an id given, the slug's own id is appended only when a matching row belongs to
            // a different id. A match on its own row leaves the slug unchanged.
            if (!id.Trim().Equals("") && Array.Exists(rows, r => r["id"].ToString() != id.Trim()))
            {
                contents = contents + id;
                changed = true;
            }
            if (changed)
            {
                // Rechecks after every change until no clash remains. For example, if "zw42" is
                // also taken, the next pass with the same row 0 makes "zw4242".
                checkContents(ref contents, source, id);
            }
        }

        public void WriteLogs(string logStr)
        {
            // Writes one line to /logs/ under the site root, in a file named after today's date as
            // yyyy-MM-dd.log, creating the folder when needed. Any failure is swallowed, so
            // logging never raises to the caller.
            try
            {
                string logPath = HttpContext.Current.Server.MapPath("/logs/");
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }
                string fileName = logPath + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                FileStream fs = null;
                if (!File.Exists(fileName))
                {
                    fs = new FileStream(fileName, FileMode.Create);
                }
                else
                {
                    fs = new FileStream(fileName, FileMode.Append);
                }
                StreamWriter sw = new StreamWriter(fs);
                sw.Write(logStr + Environment.NewLine);
                sw.Flush();
                sw.Close();
                fs.Close();
            }
            catch
            {
            }
        }

        protected void doUploadFile(HtmlInputFile File1)
        {
            string fileName = File1.PostedFile.FileName;
            int size = File1.PostedFile.ContentLength;
            // Check runs first and may register an alert. The trim test then only rejects names
            // made of whitespace, because Check already returns false for an empty name.
            if (Check(fileName, size) && fileName.Trim() != "")
            {
                string savePath = string.Empty;
                string rootPath = HttpContext.Current.Request.MapPath("/");
                if (!Directory.Exists(rootPath))
                {
                    Directory.CreateDirectory(rootPath);
                }
                // Path.GetFileName drops any client folder part, so "C:\docs\a.txt" is saved as
                // "a.txt" in the site root.
                savePath = Path.Combine(rootPath, Path.GetFileName(fileName));
                File1.PostedFile.SaveAs(savePath);
                if (savePath.Trim() != "")
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "load", "<script>alert('上传成功！');</script>");
                }
            }
        }

        protected bool Check(string fileName, int size)
        {
            if (fileName == "")
            {
                return false;
            }
            string ext = Path.GetExtension(fileName);
            // The limit is in bytes: 1024000 passes and 1024001 fails. Both failures register
            // under the same "Wrong" key.
            if (size > 1024000)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('大小不能超过1M!');</script>");
                return false;
            }
            // The extension is compared case-insensitively, so "Notes.TXT" passes, while "a.htm"
            // and names with no extension fail.
            if (".txt" != ext.ToLower() && ".html" != ext.ToLower())
            {
                ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('对不起,文件必须为.txt、.html类型!');</script>");
                return false;
            }
            return true;
        }

        protected void AlertMsg(string msg)
        {
            // msg is placed as-is inside a single-quoted script string, so it must contain no
            // apostrophe or line break. Both overloads use the same empty key, and ClientScript
            // keeps only the first script per type and key, so a second alert in one request is
            // ignored.
            ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('" + msg + "');</script>");
        }

        protected void AlertMsg(string msg, string script)
        {
            // The extra script follows the alert in the same block, so it runs after the alert is
            // dismissed.
            ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('" + msg + "');" + script + "</script>");
        }
    }
}
