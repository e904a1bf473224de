/*
 * Edits the pipe-delimited keyword list kept in ttag.txt under /pages/TKey/, read and written as
 * GB2312. Page_Load reads the whole file into the shared static table dt, numbers its rows 0..n-1
 * in an id column, stores the requested id in session and looks up the matching keyword into key.
 * SaveKeyName, called through AjaxPro, checks the new name against dt for duplicates. It then
 * either rewrites the file with the new name first and the other rows after it (edit), or appends
 * the name to the end (add). It returns a status string: 1 added, 2 edited, 3 duplicate, 4
 * exception, 5 both name and id empty. Because dt is static, SaveKeyName works on whatever table
 * the most recent Page_Load, from any request, filled.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxPro;
using System.Web.SessionState;
using BusinessRules;
using System.IO;
using System.Data;

namespace nest.admin.pages.TKey
{
    public class tTagedit : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected HtmlInputButton btnsaved;
        protected HtmlInputButton btncancel;

        /// <summary>
        /// Static, so one lock object is shared by every request; it is taken only around the file
        /// read in Page_Load.
        /// </summary>
        public static object fileLock = new object();
        /// <summary>
        /// One table for the whole application: each Page_Load clears and refills it, and
        /// SaveKeyName reads and changes it.
        /// </summary>
        public static DataTable dt = new DataTable();
        //上一个页面传来的ID (存在各自的会话里, 几个管理员同时编辑互不覆盖)
        public static string id
        {
            // Returns "" when the session has no value, so the comparisons with "" elsewhere also
            // cover a fresh session.
            get { return HttpContext.Current.Session["tTagedit.id"] as string ?? ""; }
            set { HttpContext.Current.Session["tTagedit.id"] = value; }
        }
        /// <summary>
        /// Stays empty when id is empty or when no row carries that id.
        /// </summary>
        public string key = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the page and CFactory with AjaxPro so client script can call SaveKeyName
            // and the CFactory methods.
            Utility.RegisterTypeForAjax(typeof(tTagedit));
            Utility.RegisterTypeForAjax(typeof(BusinessRules.CFactory));

            lock (fileLock)
            {
                //定义一个变量（物理路径）
                string path = "";
                //根据文件路径读到目录
                path = Server.MapPath("/pages/TKey/");

                //读取txt文档,使用字符流
                FileStream fs = new FileStream(path + "ttag.txt", FileMode.Open, FileAccess.Read);
                // Must match the GB2312 encoding used by the writers in SaveKeyName, or non-ASCII
                // keywords would not survive a round trip.
                StreamReader sr = new StreamReader(fs, System.Text.Encoding.GetEncoding("GB2312"));
                sr.BaseStream.Seek(0, SeekOrigin.Begin);
                // Splitting on '|' leaves an empty last piece because every write ends each
                // keyword with '|': "a|b|" gives "a", "b", "" and the empty piece is skipped
                // below.
                string str = sr.ReadToEnd();

                //通过竖线分割读取的字符,将字符转换为字符数组
                string[] Keyword = str.Split('|');
                sr.Close();     //关闭流
                fs.Close();     //关闭流

                //将txt读出的数据变成datatable查询
                //清空之前所有
                dt.Clear();
                //添加列到dt中
                if (!dt.Columns.Contains("关键词标识"))
                {
                    // Clear removes rows but keeps columns, so on the second and later loads the
                    // column already exists and must not be added again.
                    dt.Columns.Add("关键词标识");

                }
                for (int i = 0; i < Keyword.Length; i++)
                {
                    string keyword = Keyword[i];
                    if (!string.IsNullOrEmpty(keyword))
                    {
                        dt.Rows.Add(keyword);
                    }
                }
                // Ids are plain positions in the file: "a|b|c|" gives a=0, b=1, c=2, so they
                // change whenever an earlier keyword is removed.
                int Num = dt.Rows.Count;
                if (!dt.Columns.Contains("id"))
                {
                    dt.Columns.Add("id");
                }
                for (int i = 0; i < Num; i++)
                {
                    // "ID" finds the "id" column because DataTable column lookup falls back to a
                    // case-insensitive match when there is no exact one.
                    dt.Rows[i]["ID"] = i;
                }
            }
            // Saved to session so that the later SaveKeyName call can tell an edit (non-empty id)
            // from an add.
            id = Request["id"].ToString();
            if (id!="")
            {
                 // Ids are unique positions, so at most one row matches and key gets that row's
                 // keyword.
                 for (int i=0;i<dt.Rows.Count;i++)
                 {
                     if (dt.Rows[i]["id"].ToString()==id)
                     {
                         key = dt.Rows[i]["关键词标识"].ToString();
                     }
                 }
            }
            else
            {
                key="";
            }
        }

        /// <summary>
        /// Session access is ReadWrite because the id property reads the session inside this call.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string SaveKeyName(string keyname)
        {
            try
            {
                // Only the case where both are empty is rejected here; an empty name with an id
                // goes on to the duplicate check and the edit branch.
                if (string.IsNullOrEmpty(keyname) && string.IsNullOrEmpty(id))
                {
                    return "5";
                }
                ///开始验证上一个页面传来的关键词标识和txt中的数据是否重复
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Exact, case-sensitive comparison on keyname as passed in, before the Trim
                    // that is applied when the name is written.
                    if (dt.Rows[i]["关键词标识"].ToString() == keyname)
                    {
                        ///如果读取txt和上一个页面传的数据重复，则返回3
                        return "3";
                    }
                }

                // A non-empty id means the page was opened for an existing keyword, so the old row
                // is replaced rather than a new one appended.
                if (id != "")
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (dt.Rows[i]["id"].ToString() == id)
                        {
                            // The rows were added without AcceptChanges, so Delete removes the row
                            // from the table at once and the write loop below no longer sees it.
                            dt.Rows[i].Delete();
                        }
                    }
                    //定义一个变量（物理路径）
                    string path1 = "";
                    string name1 = "ttag.txt";
                    //根据文件路径读到目录
                    path1 = Server.MapPath("/pages/TKey/");
                    ////如果文件存在就把原有的文件删掉，替换成传过来新的数据
                    if (File.Exists(path1 + name1))
                    {
                        // Deleting first makes the append-mode writer below produce a complete new
                        // file instead of adding to the old content.
                        File.Delete(path1 + name1);
                    }
                    //如果目录不存在则创建，path1为目录，name1为文件名
                    if (!Directory.Exists(path1))
                    {
                        Directory.CreateDirectory(path1);
                    }
                    name1 = path1 + name1;
                    //true表示将数据追加到文件中
                    StreamWriter sw1 = new StreamWriter(name1, true, System.Text.Encoding.GetEncoding("GB2312"));
                    // The edited name is written first: file "a|b|c|", id 1, new name "x" gives
                    // "x|a|c|", so the edited keyword moves to position 0.
                    keyname = keyname.Trim().ToString() + "|";
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        //将上一个页面传来的数据与txt中读出的数据合并成一个字符串
                        keyname = keyname + dt.Rows[j]["关键词标识"].ToString() + "|";
                    }
                    //写入关键词到实际的路径中(数组)
                    sw1.Write(keyname);
                    sw1.Flush();    //清空
                    sw1.Close();    //关闭流

                    // The file now holds the new list, but dt still reflects the delete; the next
                    // Page_Load rereads the file.
                    return "2";
                }
                else
                {
                    //定义一个变量（物理路径）
                    key = "";
                    // Add branch: the file is not rewritten and dt is not changed, only "name|" is
                    // appended to the end.
                    string path = "";
                    string name = "ttag.txt";
                    //根据文件路径读到目录
                    path = Server.MapPath("/pages/TKey/");

                    //如果目录不存在则创建，path为目录，name为文件名
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    name = path + name;
                    // Append mode with GB2312 keeps the existing content and encoding: "a|b|" plus
                    // "x" becomes "a|b|x|".
                    StreamWriter sw = new StreamWriter(name, true, System.Text.Encoding.GetEncoding("GB2312"));
                    sw.Write(keyname.Trim() + "|");
                    sw.Flush();
                    sw.Close();
                    return "1";
                }
            }
            catch (Exception)
            {
                // Any exception, from file access or an empty table lookup, is reported to the
                // client as "4".
                return "4";
            }
        }
    }
}
