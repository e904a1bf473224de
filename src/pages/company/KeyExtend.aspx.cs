/*
 * Keeps a keyword list in extrakeywords.txt at the site root and shows it for editing in the
 * extrakey text area. On load the file is created empty if missing; otherwise it is read as GB2312
 * into the text area. Generate combines the five prefix and five suffix fields with the three key
 * names of the newest Company row, and only replaces the text area contents. Save writes the
 * posted text area back to the same file as GB2312 and reloads. Every handler builds the path the
 * same way, so they must stay in step.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BusinessRules;

namespace nest.admin.pages.company
{
    public partial class KeyExtend : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Redirect with endResponse true stops the request here, so no file work happens
            // without UserData in session.
            if (Session["UserData"] == null)
            {
                Response.Redirect("/pages/reset.aspx", true);
            }

            string extrakeypath = Server.MapPath("/") + "extrakeywords.txt";
            if (!File.Exists(extrakeypath))
            {
                // make file
                FileStream f = new FileStream(extrakeypath, FileMode.Create);
                // A new file is left empty, so on first visit the text area keeps whatever the
                // markup gives it.
                f.Close();
            }
            else
            {
                var f = new FileStream(extrakeypath, FileMode.Open, FileAccess.ReadWrite);
                StreamReader sr = new StreamReader(f, Encoding.GetEncoding("GB2312"));
                // This also runs on postbacks, before the click handlers. On Generate the file
                // text is loaded and then replaced. On Save the file is rewritten from
                // Request.Form, not from this property.
                extrakey.Value = sr.ReadToEnd();
                sr.Close();
                f.Close();
            }
        }
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            string extrakeypath = Server.MapPath("/") + "extrakeywords.txt";
            // All ten fields must be posted. The Form indexer yields null for a missing one, and
            // Trim then throws NullReferenceException.
            string front1 = Request.Form["front1"].Trim();
            string front2 = Request.Form["front2"].Trim();
            string front3 = Request.Form["front3"].Trim();
            string front4 = Request.Form["front4"].Trim();
            string front5 = Request.Form["front5"].Trim();

            string behind1 = Request.Form["behind1"].Trim();
            string behind2 = Request.Form["behind2"].Trim();
            string behind3 = Request.Form["behind3"].Trim();
            string behind4 = Request.Form["behind4"].Trim();
            string behind5 = Request.Form["behind5"].Trim();

            string needItem = "ID,KeyName1,KeyName2,KeyName3,css";
            string strRule = @"<Company pagesize=""1"" needitem="""+needItem+ @""" orderby=""ID desc"" />";

            // The rule asks for one row ordered by ID descending, so the newest Company row
            // supplies the key names. An empty table makes Rows[0] throw.
            DataSet ds = (DataSet)CFactory.CGetData(strRule);
            var KeyName1 = ds.Tables[0].Rows[0]["KeyName1"].ToString();
            var KeyName2 = ds.Tables[0].Rows[0]["KeyName2"].ToString();
            var KeyName3 = ds.Tables[0].Rows[0]["KeyName3"].ToString();
            var css = ds.Tables[0].Rows[0]["css"].ToString();

            //设置前后关键词
            string cubekeytext = (string.IsNullOrEmpty(front1) ? "" : front1 + KeyName1 + "\r\n") +
                (string.IsNullOrEmpty(front2) ? "" : front2 + KeyName1 + "\r\n") +
                (string.IsNullOrEmpty(front3) ? "" : front3 + KeyName1 + "\r\n") +
                (string.IsNullOrEmpty(front4) ? "" : front4 + KeyName1 + "\r\n") +
                (string.IsNullOrEmpty(front5) ? "" : front5 + KeyName1 + "\r\n") +
                (string.IsNullOrEmpty(front1) ? "" : front1 + KeyName2 + "\r\n") +
                (string.IsNullOrEmpty(front2) ? "" : front2 + KeyName2 + "\r\n") +
                (string.IsNullOrEmpty(front3) ? "" : front3 + KeyName2 + "\r\n") +
                (string.IsNullOrEmpty(front4) ? "" : front4 + KeyName2 + "\r\n") +
                (string.IsNullOrEmpty(front5) ? "" : front5 + KeyName2 + "\r\n") +
                (string.IsNullOrEmpty(front1) ? "" : front1 + KeyName3 + "\r\n") +
                (string.IsNullOrEmpty(front2) ? "" : front2 + KeyName3 + "\r\n") +
                (string.IsNullOrEmpty(front3) ? "" : front3 + KeyName3 + "\r\n") +
                (string.IsNullOrEmpty(front4) ? "" : front4 + KeyName3 + "\r\n") +
                (string.IsNullOrEmpty(front5) ? "" : front5 + KeyName3 + "\r\n") +
                (string.IsNullOrEmpty(behind1) ? "" : KeyName1 + behind1 + "\r\n") +
                (string.IsNullOrEmpty(behind2) ? "" : KeyName1 + behind2 + "\r\n") +
                (string.IsNullOrEmpty(behind3) ? "" : KeyName1 + behind3 + "\r\n") +
                (string.IsNullOrEmpty(behind4) ? "" : KeyName1 + behind4 + "\r\n") +
                (string.IsNullOrEmpty(behind5) ? "" : KeyName1 + behind5 + "\r\n") +
                (string.IsNullOrEmpty(behind1) ? "" : KeyName2 + behind1 + "\r\n") +
                (string.IsNullOrEmpty(behind2) ? "" : KeyName2 + behind2 + "\r\n") +
                (string.IsNullOrEmpty(behind3) ? "" : KeyName2 + behind3 + "\r\n") +
                (string.IsNullOrEmpty(behind4) ? "" : KeyName2 + behind4 + "\r\n") +
                (string.IsNullOrEmpty(behind5) ? "" : KeyName2 + behind5 + "\r\n") +
                (string.IsNullOrEmpty(behind1) ? "" : KeyName3 + behind1 + "\r\n") +
                (string.IsNullOrEmpty(behind2) ? "" : KeyName3 + behind2 + "\r\n") +
                (string.IsNullOrEmpty(behind3) ? "" : KeyName3 + behind3 + "\r\n") +
                (string.IsNullOrEmpty(behind4) ? "" : KeyName3 + behind4 + "\r\n") +
                (string.IsNullOrEmpty(behind5) ? "" : KeyName3 + behind5);
            // Each non-empty prefix goes before each key name, then each non-empty suffix goes
            // after it, for up to 30 CRLF-separated lines. For example, front1 "buy", behind2
            // "price" and KeyName1 "pump" give "buypump" and "pumpprice". The last term has no
            // CRLF, so the text can end with one. With all fields empty the area is cleared.
            // Nothing is saved until Save.
            extrakey.Value = cubekeytext;
        }
        /// <summary>
        /// Returns the whole file, or an empty string if it does not exist. FileShare.ReadWrite
        /// lets it open the file while another stream has it open for writing. It decodes with
        /// Encoding.Default, not GB2312.
        /// </summary>
        protected string ReadFromFile(string file)
        {
            if (File.Exists(file))
            {
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader sr = new StreamReader(fs, Encoding.Default))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Creates the parent directory when it is absent, then truncates and writes in
        /// Encoding.Default.
        /// </summary>
        protected void WriteToFile(string content, string file)
        {
            string filePath = Path.GetDirectoryName(file);
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            using (StreamWriter sw = new StreamWriter(file, false, Encoding.Default))
            {
                sw.Write(content);
            }
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            string extrakeypath = Server.MapPath("/") + "extrakeywords.txt";

            string keywords = Request.Form["extrakey"];

            // Append false truncates the file, so it holds exactly the posted text. GB2312 matches
            // the reader in Page_Load.
            StreamWriter f2 = new StreamWriter(extrakeypath, false, Encoding.GetEncoding("GB2312"));
            f2.Write(keywords);
            f2.Flush();
            f2.Close();

            // The client-side reload issues a plain GET, so Page_Load rereads the saved file and a
            // refresh does not resubmit the form.
            Response.Write("<script>window.location.href=window.location.href</script>");
        }
    }
}
