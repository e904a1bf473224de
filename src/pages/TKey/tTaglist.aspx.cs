/*
 * Lists, searches and deletes the keywords stored in the same pipe-delimited GB2312 file
 * /pages/TKey/ttag.txt. ReadTxt loads the file into the static table dt, with a keyword column and
 * a position id. BindData binds dt to the grid and fills the count labels. ReadWirteTxt rewrites
 * the file from dt's remaining rows. Each delete handler reloads the file, removes matching rows
 * from dt, rewrites the file and rebinds, so the file stays the record and dt is a working copy.
 * Search filters into a new table and, when search text is given, makes it the new dt before
 * binding.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;

using CommonLibrary;
using BusinessRules;

namespace nest.admin.pages.TKey
{
    public class tTaglist : System.Web.UI.Page
    {
        protected TextBox txtkeyiden;
        protected Button btnsearch;
        protected GridView GridView;
        protected HtmlGenericControl px_div;
        protected Button btndel;
        protected Label Label1;
        protected Label lblpage;

        /// <summary>
        /// Static, so one lock object is shared by all requests; it is taken only while ReadTxt
        /// reads and refills dt.
        /// </summary>
        public static object fileLock = new object();
        /// <summary>
        /// Shared by every request of this page class, so one user's search or delete changes the
        /// table the next request starts from until ReadTxt refills it.
        /// </summary>
        public static DataTable dt = new DataTable();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this and rely on each handler calling ReadTxt and BindData itself.
            if (!IsPostBack)
            {
                //读取txt，对数据源dt进行赋值
                ReadTxt();
                //对gridview视图绑定数据源
                BindData();
            }
        }
        # region 读取txt文档对数据源dt进行赋值
        /// <summary>
        /// Reads the file, splits it on '|', skips empty pieces and numbers the rows 0..n-1: "a|b|"
        /// gives a=0, b=1.
        /// </summary>
        private void ReadTxt()
        {
            lock (fileLock)
            {
                //存储文件位置
                string path = "";
                path = Server.MapPath("/pages/TKey/");

                //读取txt文档,使用字符流
                FileStream fs = new FileStream(path + "ttag.txt", FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs, System.Text.Encoding.GetEncoding("GB2312"));
                sr.BaseStream.Seek(0, SeekOrigin.Begin);
                string str = sr.ReadToEnd();

                //通过竖线分割读取的字符,将字符转换为字符数组
                string[] Keyword = str.Split('|');

                sr.Close();     //关闭流
                fs.Close();     //关闭流
                //每次添加新记录前都将原有的记录全部删除
                dt.Clear();
                //添加列到dt中
                if (!dt.Columns.Contains("关键词标识"))
                {
                    // Clear keeps columns, so the column is added only the first time dt is
                    // filled.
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
                int Num = dt.Rows.Count;
                if (!dt.Columns.Contains("id"))
                {
                    dt.Columns.Add("id");
                }
                for (int i = 0; i < Num; i++)
                {
                    // "ID" reaches the "id" column through the DataTable's case-insensitive column
                    // lookup.
                    dt.Rows[i]["ID"] = i;
                }
            }
        }
        #endregion

        #region 对gridview视图绑定数据源dt
        /// <summary>
        /// Binds whatever dt holds at the moment, so after a search the labels show the filtered
        /// count.
        /// </summary>
        private void BindData()
        {
            GridView.DataSource = dt;
            GridView.DataBind();
            Label1.Visible = true;
            lblpage.Visible = true;
            Label1.Text = "每页15条";
            // The total comes from dt's row count; the 15 passed to GetPageNum matches the page
            // size shown in Label1.
            lblpage.Text ="总共"+ dt.Rows.Count+"条"+Common.Common.GetPageNum(dt, GridView, 15);
        }
        #endregion

        //删除的时候，直接先将txt文件读到datatable中，然后再删除某一行后将整个datatable的数据写入实际的txt中
        #region 逐条读取记录进行删除
        protected void lkbtnDel_Click(object sender, EventArgs e)
        {
            // The clicked link's CommandArgument is compared with the keyword column, so every row
            // with that text is removed, not one position.
            string keyname = ((LinkButton)sender).CommandArgument.ToString();

            //读取txt，对数据源dt进行赋值
            ReadTxt();
            // The file is reread first so the delete works on the current file content, not on a
            // table another request may have filtered.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["关键词标识"].ToString() == keyname)
                {
                    // Rows added without AcceptChanges leave the table as soon as Delete is
                    // called, so the rewrite below writes only the remaining rows.
                    dt.Rows[i].Delete();
                }
            }
            //对txt进行重新赋值
            ReadWirteTxt();

            //对gridview视图绑定数据源
            BindData();
        }
        #endregion

        #region 对txt进行重新赋值
        //将dt中的数据全部写入实际的txt中
        private void ReadWirteTxt()
        {
            //定义一个变量（物理路径）
            string path = "";
            // Deleting the old file and then opening the writer in append mode gives a full
            // overwrite with dt's content.
            string name = "ttag.txt";
            //根据文件路径读到目录
            path = Server.MapPath("/pages/TKey/");
            ////如果文件存在就把原有的文件删掉，替换成传过来新的数据
            if (File.Exists(path + name))
            {
                File.Delete(path + name);
            }
            //如果目录不存在则创建，path为目录，name为文件名
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            name = path + name;
            //true表示(true 表示追加)将文中数据追加到文件中，false表示只写入一次
            StreamWriter sw = new StreamWriter(name, true, System.Text.Encoding.GetEncoding("GB2312"));

            string keyword_csv = "";
            // Each remaining keyword is followed by '|': rows a, c give "a|c|"; an empty table
            // writes an empty file.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                keyword_csv = keyword_csv + dt.Rows[i]["关键词标识"].ToString()+"|";
            }
            //写入关键词到实际的路径中
            sw.Write(keyword_csv);
            sw.Flush();
            sw.Close();
        }
        #endregion


        /// <summary>
        /// Adds client-side hover colouring to data rows only, leaving header and footer rows
        /// unchanged.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#e6f1f7';this.style.color='buttontext';this.style.cursor='default';");
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='';this.style.color='';");
                e.Row.Attributes["style"] = "cursor:hand";
            }
        }

        #region 用来删除选中的操作
        //通过在gridview中设置的复选框进行选中后进行删除,同上面将所有记录都存储到datatable后获取，再将选中的数据删除，最后将数据存储到txt文档中
        //需要重新赋值实际的txt文档
        protected void btndel_Click(object sender, EventArgs e)
        {
            //初始化
            ReadTxt();
     
            //遍历行记录
            for (int i = 0; i < GridView.Rows.Count; i++)
            { //找到复选框
                // CheckBoxDel and lbkeyname are controls from the grid's row template; the cast
                // fails if a row lacks them.
                CheckBox cb = (CheckBox)GridView.Rows[i].FindControl("CheckBoxDel");
                //选中后进行删除操作
                if (cb.Checked)
                {
                    // Rows are matched by keyword text because the grid rows come from the posted
                    // page while dt was just reread from the file, so indexes need not agree.
                    Label lbl = (Label)GridView.Rows[i].FindControl("lbkeyname");
                    string keyname = lbl.Text.Trim().ToString();
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        if (dt.Rows[j]["关键词标识"].ToString() == keyname)
                        {
                            dt.Rows[j].Delete();
                        }
                    }
                }
            }
            //给实际的txt文档重新赋值
            ReadWirteTxt();
            BindData();
        }
        #endregion

        protected void btnsearch_Click(object sender, EventArgs e)
        {
            ReadTxt();
            DataTable dtkey = new DataTable();
            // Clone copies both columns but no rows, so matches can be added by keyword alone.
            dtkey = dt.Clone();
            if (!string.IsNullOrEmpty(txtkeyiden.Text.Trim()))
            {

                //遍历数据源
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Substring match, case-sensitive, on the trimmed search text: "ab" matches
                    // "cabd" but not "AB".
                    if (dt.Rows[i]["关键词标识"].ToString().Contains(txtkeyiden.Text.Trim()))
                    {
                        dtkey.Rows.Add(dt.Rows[i]["关键词标识"].ToString());



                    }
                }
                int Num = dtkey.Rows.Count;
                if (!dtkey.Columns.Contains("id"))
                {
                    dtkey.Columns.Add("id");
                }
                for (int i = 0; i < Num; i++)
                {
                    // Ids are renumbered 0..n-1 within the result, so they are no longer the
                    // keyword's position in the file.
                    dtkey.Rows[i]["ID"] = i;
                }
                // dt now refers to the filtered table; the next ReadTxt clears and refills this
                // same table from the file.
                dt = dtkey;
            }
            // With empty search text dt is left as the full list that ReadTxt just loaded.
            BindData();

        }
    }
}
