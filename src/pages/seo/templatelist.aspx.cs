/*
 * Lists the editable files of the current template. It reads the css folder name from the newest
 * Company record and builds an HTML select of that folder's subdirectories into the public combox
 * string. It then binds GridView to the names and last write times of the .html, .css and .js
 * files in the subdirectory named by the path query value. All of this runs on every request,
 * postbacks included.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace nest.admin.pages.seo
{
    /// <summary>
    /// templatelist 的摘要说明
    /// </summary>
    public partial class templatelist : System.Web.UI.Page
    {
        /// <summary>
        /// Each request gets a new page instance, so this string starts empty every time and
        /// options do not pile up across postbacks.
        /// </summary>
        public string combox = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            string xml = "<Company pagesize=\"1\" needitem=\"css\" orderby=\"ID desc\" />";
            using (DataSet ds = (DataSet)BusinessRules.CFactory.CGetData(xml))
            {
                string css = ds.Tables[0].Rows[0][0].ToString();
                string WAP66PATH = Server.MapPath("/template/") + css + "/";
                combox += "<select onchange='showdata(this.value);'><option value='/'>--选择目录--</option>";
                foreach (string path in Directory.GetDirectories(WAP66PATH))
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(path);
                    // The option whose name equals the path query value is marked selected; a
                    // missing path counts as an empty string, so no option is selected and the
                    // placeholder shows.
                    combox += "<option value='" + dirInfo.Name + "'" + ((Request.QueryString["path"] ?? "").Equals(dirInfo.Name) ? " selected" : "") + ">" + dirInfo.Name + "</option>";
                }
                combox += "</select>";
                // Without a path value this becomes the css folder followed by two slashes, so the
                // css folder itself is listed. A path naming no existing folder makes GetFiles
                // throw.
                WAP66PATH = WAP66PATH + Request.QueryString["path"] + "/";
                DataTable table = new DataTable();
                table.Columns.Add("filename", typeof(string));
                table.Columns.Add("updatetime", typeof(DateTime));
                // Files are added in three passes by extension, so the grid shows all .html files,
                // then all .css, then all .js, not one merged sorted list.
                string[] filelist = Directory.GetFiles(WAP66PATH, "*.html");

                foreach (string file in filelist)
                {
                    FileInfo fileInfo = new FileInfo(file);
                    DataRow row = table.NewRow();
                    row["filename"] = fileInfo.Name;
                    row["updatetime"] = fileInfo.LastWriteTime;
                    table.Rows.Add(row);
                }
                filelist = Directory.GetFiles(WAP66PATH, "*.css");

                foreach (string file in filelist)
                {
                    FileInfo fileInfo = new FileInfo(file);
                    DataRow row = table.NewRow();
                    row["filename"] = fileInfo.Name;
                    row["updatetime"] = fileInfo.LastWriteTime;
                    table.Rows.Add(row);
                }
                filelist = Directory.GetFiles(WAP66PATH, "*.js");

                foreach (string file in filelist)
                {
                    FileInfo fileInfo = new FileInfo(file);
                    DataRow row = table.NewRow();
                    row["filename"] = fileInfo.Name;
                    row["updatetime"] = fileInfo.LastWriteTime;
                    table.Rows.Add(row);
                }
                GridView.DataSource = table;
                GridView.DataBind();
            }
        }
    }
}
