/*
 * Code-behind for editing a product type that exposes AjaxPro methods to the page script. ValidMl
 * checks whether a folder with a given name already exists under the site root. The other methods
 * read and write SEO keyword rows in ProTypeLtWords, keyed by TID. Keywords are stored as one
 * string whose shape depends on the IsFront mode: mode 2 joins the front and back parts with "|",
 * and every other mode simply concatenates them. GetLtWords and GetLtWordsType read back the
 * stored string and the mode for one type.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using CommonLibrary;
using BusinessRules;
using BusinessEntitys;
using AjaxPro;
using EAD.Framework;

namespace nest.admin.pages.Products
{
    public partial class ProType_edit : BasePage
    {
        //创建类
        protected WebControl.UI.myNavigater myNavigater2;
        protected HtmlSelect ProductType;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registering both types emits client proxies, so script can call the [AjaxMethod]
            // members here and on CFactory.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(ProType_edit), this);
            AjaxPro.Utility.RegisterTypeForAjax(typeof(CFactory), this);
        }
        [AjaxMethod]
        public Boolean ValidMl(string name)
        {
            // The name is appended directly to the mapped root path; the method returns false when
            // that folder exists and true when the name is free.
            if (Directory.Exists(Server.MapPath("/") + name))
            {
                //名字已存在
                return false;
            }
            else
            {
                //名字不存在
                return true;
            }
        }
        /// <summary>
        /// 保存产品类别seo信息
        /// </summary>
        /// <param name="ltwordsfront"></param>
        /// <param name="ltwordsbehind"></param>
        /// <param name="isFront">类别关键字组合顺序0为前后,1为后前,2为自定义组合</param>
        /// <returns></returns>
        [AjaxMethod]
        public Boolean SaveProLtWords(string ltwordsfront, string ltwordsbehind, int isFront)
        {
            string newLtWords = "";
            if (isFront == 2)
            {
                // In custom mode an empty part becomes a single space, so text always stands on
                // both sides of "|". For example, front "" and back "shop" is stored as " |shop".
                if (string.IsNullOrEmpty(ltwordsfront))
                {
                    ltwordsfront = " ";
                }
                if (string.IsNullOrEmpty(ltwordsbehind))
                {
                    ltwordsbehind = " ";
                }
                newLtWords = ltwordsfront + "|" + ltwordsbehind;

            }
            else
            {
                newLtWords = ltwordsfront + ltwordsbehind;
            }
            // The new row's TID comes from CommonClass.Identity rather than from a type id passed
            // in by the caller.
            string TID = CommonClass.Identity;
            // Single quotes in the keyword text are doubled so the text stays inside its SQL
            // string literal.
            string sql = " insert into ProTypeLtWords(TID,LtWords,IsFront) values('" + TID + "','" + newLtWords.Replace("'", "''") + "','" + isFront + "') ";
            int result = DBHandlerFactory.CreateDBHander("nestcmsseo").ExecuteNonQuery(sql, true);

            if (result > 0)
            {
                return true;
            }
            return false;
        }

        [AjaxMethod]
        public Boolean UpdateProLtWords(int pid, string ltwordsfront, string ltwordsbehind, int isFront)
        {

            string newLtWords = "";
            if (isFront == 2)
            {
                if (string.IsNullOrEmpty(ltwordsfront))
                {
                    ltwordsfront = " ";
                }
                if (string.IsNullOrEmpty(ltwordsbehind))
                {
                    ltwordsbehind = " ";
                }
                newLtWords = ltwordsfront + "|" + ltwordsbehind;

            }
            else
            {
                newLtWords = ltwordsfront + ltwordsbehind;
            }
            // Acts as an upsert: the method inserts when no row exists for this type id and
            // updates the existing row otherwise.
            string sql = "select 1 from ProTypeLtWords where TID=" + pid;
            DataTable dtSel = DBHandlerFactory.CreateDBHander("nestcmsseo").ExecuteDataTable(sql, true);
            if (dtSel.Rows.Count == 0)
            {
                sql = "insert into ProTypeLtWords(TID,LtWords,IsFront) values('" + pid + "','" + newLtWords.Replace("'", "''") + "','" + isFront + "') ";
            }
            else
            {
                sql = " update ProTypeLtWords set LtWords='" + newLtWords.Replace("'", "''") + "',IsFront=" + isFront + " where TID=" + pid;
            }
            int result = DBHandlerFactory.CreateDBHander("nestcmsseo").ExecuteNonQuery(sql, true);

            if (result > 0)
            {
                return true;
            }
            return false;
        }

        [AjaxMethod]
        public int CheckLtWords(string ltWords)
        {
            // Blank or whitespace-only input returns 0 without querying; otherwise the result is
            // the number of rows whose stored keyword string equals the input.
            if (ltWords.Trim() == "")
            {
                return 0;
            }
            else
            {
                string sql = " select 1 from ProTypeLtWords where LtWords='" + ltWords.Replace("'", "''") + "' ";
                DataTable dtSel = DBHandlerFactory.CreateDBHander("nestcmsseo").ExecuteDataTable(sql, true);
                return dtSel.Rows.Count;
            }
        }

        [AjaxMethod]
        public string GetLtWords(int pid)
        {
            string sql = " select LtWords from ProTypeLtWords where TID=" + pid;
            DataTable dtSel = DBHandlerFactory.CreateDBHander("nestcmsseo").ExecuteDataTable(sql, true);
            if (dtSel.Rows.Count > 0)
            {
                return dtSel.Rows[0]["LtWords"].ToString();
            }
            else
            {
                return "";
            }
        }

        [AjaxMethod]
        public string GetLtWordsType(int pid)
        {
            string sql = " select IsFront from ProTypeLtWords where TID=" + pid;
            DataTable dtSel = DBHandlerFactory.CreateDBHander("nestcmsseo").ExecuteDataTable(sql, true);
            if (dtSel.Rows.Count > 0)
            {
                return dtSel.Rows[0]["IsFront"].ToString();
            }
            else
            {
                // A type with no keyword row reports mode "0" (front then back) by default.
                return "0";
            }
        }
    }
}
