/*
 * Main menu page. Load reads the newest Company row and decrypts its serial into _xlh. It then
 * posts cid, serial and url to an external web API and cuts two HTML fragments, top and detail,
 * from the reply. Both are cached in session as a cubezzfwinfo, so later loads in the same session
 * reuse them instead of calling again. Any exception leaves both fragments empty.
 */
using System;
using System.Text;
using System.Data;
using BusinessRules;
using CommonLibrary;
using nest.admin.Class;
using System.Web;
using System.Text.RegularExpressions;

namespace nest.admin.pages.css.Tow_pages
{
    public partial class MainMenu : System.Web.UI.Page
    {

        /// <summary>
        /// Public so the markup can output them. cubezzfw holds the raw reply, zzfwtop and
        /// zzfwdetail the extracted inner HTML.
        /// </summary>
        public string cubezzfw = string.Empty;
        public string zzfwtop = string.Empty;
        public string zzfwdetail = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            string needItem = "ID,CID,Xuleihao,CompanyName,Phone,Email,Url";
            string strRule = @"<Company pagesize=""1"" needitem=""" + needItem + @""" orderby=""ID desc"" />";
            DataSet ds = (DataSet)CFactory.CGetData(strRule);
            string xuleihao = ds.Tables[0].Rows[0]["Xuleihao"].ToString();
            // _xlh gets the decrypted serial, while the raw Xuleihao is what is posted to the web
            // API.
            _xlh = nest.admin.SecurityClass.DecryptString(ds.Tables[0].Rows[0]["Xuleihao"].ToString());

            Cid = ds.Tables[0].Rows[0]["CID"].ToString();
            url = ds.Tables[0].Rows[0]["Url"].ToString();
            try
            {
                 //自助服务
                if (Session["cubezzfw"] == null)
                {
                    cubezzfw = HttpHelper.HttpPost("http://portal.example/WebService/webapi.ashx", "cid=" + Cid + "&xlh=" + xuleihao + "&url=" + url + "&cubetype=" + 1);
                    // A reply containing "html" anywhere, in any case, is discarded, so both
                    // fragments stay empty for it.
                    if (cubezzfw.ToLower().Contains("html"))
                    {
                        cubezzfw = string.Empty;
                    }
                    // Singleline lets the match span newlines, and the lazy group stops at the
                    // first </dd>. For example, <dd id="cubezzfwtop">A<b>x</b></dd> yields
                    // A<b>x</b>.
                    Regex regex_tid = new Regex("<dd id=\"cubezzfwtop\">(.*?)</dd>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    Match m_content = regex_tid.Match(cubezzfw);
                    if (!string.IsNullOrEmpty(m_content.Value))
                    {
                        // Removing the opening tag and then every </dd> leaves only the inner HTML
                        // of the match.
                        zzfwtop = Regex.Replace(m_content.Value, "<dd id=\"cubezzfwtop\">", "");
                        zzfwtop = Regex.Replace(zzfwtop, "</dd>", "");
                    }

                    Regex regex_tid2 = new Regex("<dd id=\"cubezzfwdetail\">(.*?)</dd>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    Match m_content2 = regex_tid2.Match(cubezzfw);
                    if (!string.IsNullOrEmpty(m_content2.Value))
                    {
                        zzfwdetail = Regex.Replace(m_content2.Value, "<dd id=\"cubezzfwdetail\">", "");
                        zzfwdetail = Regex.Replace(zzfwdetail, "</dd>", "");
                    }
                    // Empty results are cached too, so a discarded reply is not retried in this
                    // session. If an exception occurs before this line nothing is cached, and the
                    // next load calls again.
                    Session["cubezzfw"] = new cubezzfwinfo { cubezzfwinfotop = zzfwtop, cubezzfwinfodetail = zzfwdetail };
                }
                else
                {
                    cubezzfwinfo info = (cubezzfwinfo)Session["cubezzfw"];
                    zzfwtop = info.cubezzfwinfotop;
                    zzfwdetail = info.cubezzfwinfodetail;
                }
            }
            catch (Exception)
            {
                // Blanking here covers failures in the post, the regexes and a session value of
                // the wrong type.
                zzfwtop = string.Empty;
                zzfwdetail = string.Empty;
            }




            // BindData is empty, so first loads and postbacks behave alike.
            if (!this.IsPostBack)
            {
                BindData();
            }
        }
        protected void BindData()
        {
        }        
        //主菜单循环的placeholder中的数据 
        protected StringBuilder ReturnMainSbu = new StringBuilder();
        //子菜单按钮循环的placeholder中的数据 
        protected StringBuilder ReturnChildSbu = new StringBuilder();
        //表数据集 
        private DataTable _dt = new DataTable();
        private string _xlh = string.Empty;
        private string Cid = string.Empty;
        private string url = string.Empty;

        private string menuString = string.Empty;
        //主菜单名称 
        private string menuMainString = string.Empty;
        //子菜单名称 
        private string menuChildString = string.Empty;
        //菜单模块按钮名称对应值 

        private string MenuName = string.Empty;

        /// <summary>
        /// Session payload holding the two fragments between requests.
        /// </summary>
        public class cubezzfwinfo
        {
           public string cubezzfwinfotop = string.Empty;
           public string cubezzfwinfodetail = string.Empty;
        }
    }
}
