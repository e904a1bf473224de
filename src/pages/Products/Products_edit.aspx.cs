/*
 * Server side of a product edit page, whose members marked AjaxPro.AjaxMethod are callable from
 * client script once Page_Load registers the type. Page_Load also places the company CID and the
 * image base URL in hidden fields for that script. PWeiBo posts the highest-id product through
 * CWeibo. A group of methods reads and writes the ProLtWords table with SQL built from strings.
 * Others read NInventory, NPriceRange, NProductFeature, NSku and NSkuChild through
 * CFactory.CGetData XML queries and update three of these through CFactory.CPostData, stamped by
 * GetTs. GetContents derives a static page file name from a product name.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using BusinessRules;
using BusinessEntitys;
using System.Xml;
using CommonLibrary;
using FunctionTool;
using System.Configuration;
using EAD.Framework;
using System.IO;
using System.Text;

namespace nest.admin.pages.Products
{
    public class Products_edit : BasePage
    {
        /// <summary>
        /// Set only when GetCompanyInfo returns a row; otherwise Page_Load leaves it unchanged.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdCid;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hdPicUrl;

        public string alString = string.Empty;
        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this type with AjaxPro so the page's script can call the methods marked
            // AjaxMethod below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Products_edit), this);
            DataSet ds = GetCompanyInfo();
            string cid;
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                cid = ds.Tables[0].Rows[0]["CID"].ToString();
                hdCid.Value = cid;
            }
            // Uses the built-in default when the cmsimgshow setting is absent. PWeiBo and
            // ProductIndex_Tj.GetPicPath repeat the same fallback, so the three must change
            // together.
            string picUrl = ConfigurationManager.AppSettings["cmsimgshow"] == null ? "http://images.example/" : ConfigurationManager.AppSettings["cmsimgshow"];
            hdPicUrl.Value = picUrl;

        }

        #endregion
        #region 微博同步
        [AjaxPro.AjaxMethod]
        public bool PWeiBo()
        {
            // Returns true when no bound user is found, or after posting. It returns false only
            // when something throws: for example, an empty Company or Products result makes
            // Rows[0] throw, and the catch turns that into false.
            try
            {
                string cid = string.Empty;
                DataSet ds = GetCompanyInfo();
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    cid = ds.Tables[0].Rows[0]["CID"].ToString();
                }

                string picUrl = ConfigurationManager.AppSettings["cmsimgshow"] == null ? "http://images.example/" : ConfigurationManager.AppSettings["cmsimgshow"];

                nest.admin.pages.User.weibo usw = new nest.admin.pages.User.weibo();
                var us = usw.getbinduser();
                if (us != null)
                {
                    // pagesize 1 with ID desc selects a single Company row, the one with the
                    // highest ID. Its url becomes the base of the link in the message.
                    string cstr = "<Company pagesize=\"1\" needitem=\"url\" orderby=\"ID desc\" />";

                    DataSet dscw = (DataSet)CFactory.CGetData(cstr);
                    string curl = dscw.Tables[0].Rows[0][0].ToString();

                    using (DataSet dsp = (DataSet)CFactory.CGetData("<Products needitem=\"id,productname,remark,path,contents,typeid1,typeid2\" pagesize=\"1\" orderby=\"id desc\"/>"))
                    {
                        // The message is the product name, a colon, the remark cut by
                        // CGenerate.getStrLength to 80, and "...".
                        string wbstr = dsp.Tables[0].Rows[0]["productname"].ToString() + ":" + CGenerate.getStrLength(dsp.Tables[0].Rows[0]["remark"].ToString(), 80) + "...";


                        // Access databases get a flat link of curl/supply/{id}.html. Other
                        // databases get a path of type segments followed by the product's
                        // contents, e.g. types "a" and "b" with contents "c" give
                        // (curl/supply/a/b/c/). If dst is null or has no tables, no link is added.
                        if (CEntityBase.DbClientType == DbClientType.Access)
                        {
                            wbstr = wbstr + "(" + curl + "/supply/" + dsp.Tables[0].Rows[0]["id"].ToString() + ".html)";
                        }
                        else
                        {
                            string conts = dsp.Tables[0].Rows[0]["contents"].ToString();
                            DataSet dst = (DataSet)CFactory.CGetData("<query><ProductType needitem=\"contents\" id=\"" + dsp.Tables[0].Rows[0]["typeid1"] + "\"/><ProductType needitem=\"contents\" id=\"" + dsp.Tables[0].Rows[0]["typeid2"] + "\"/></query>");
                            if (dst != null && dst.Tables.Count > 0)
                            {
                                string wbu = curl + "/supply/";
                                foreach (DataRow dr in dst.Tables[0].Rows)
                                {
                                    // Each returned ProductType row adds one segment in the order
                                    // the rows come back.
                                    wbu += dr["contents"] + "/";
                                }
                                wbu = wbu + conts + "/";
                                wbstr = wbstr + "(" + wbu + ")";
                            }
                        }

                        // An empty path sends no image; otherwise the URL has the picUrl + cid +
                        // "/" + path shape, without a query part.
                        string img = (dsp.Tables[0].Rows[0]["path"].ToString().Equals("") ? "" : picUrl + cid + "/" + dsp.Tables[0].Rows[0]["path"]);
                        CWeibo.CPostWeiBoData(us.Tables[0].Rows[0]["username"].ToString(), wbstr, img);
                    }
                }
                return true;
            }
            catch
            { return false; }
        }
        #endregion

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil. Null stays null, and string concatenation then turns it into
            // an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 产品浮动层文字数据
        #region SaveProLtWords
        [AjaxPro.AjaxMethod]
        public bool SaveProLtWords(string ltwordsfront, string ltwordsbehind, int isFront)
        {
            // When isFront is 2, both texts are stored joined by "|", and an empty side becomes
            // one space so both halves remain, e.g. "" and "x" give " |x". Any other isFront joins
            // them with no separator.
            string ltwords = "";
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
                ltwords = ltwordsfront + "|" + ltwordsbehind;
            }
            else
            {
                ltwords = ltwordsfront + ltwordsbehind;
            }
            // The row is keyed by CommonClass.Identity at call time, the same value GetProID
            // returns to the client.
            string pid = CommonClass.Identity;

            string sql = " insert into ProLtWords(PID,LtWords,IsFront) values('" + EscapeSql(pid) + "','" + EscapeSql(ltwords) + "','" + isFront + "') ";

            int istr = DBHandlerFactory.CreateDBHander("lorvonixseo").ExecuteNonQuery(sql, true);

            // True when at least one row was inserted.
            return istr > 0;
        }
        #endregion

        #region UpdateProLtWords
        [AjaxPro.AjaxMethod]
        public bool UpdateProLtWords(int pid, string ltwordsfront, string ltwordsbehind, int isFront)
        {
            // Encodes the text the same way as SaveProLtWords, then inserts when no row has this
            // PID and updates the existing row otherwise.
            string ltwords = "";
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
                ltwords = ltwordsfront + "|" + ltwordsbehind;
            }
            else
            {
                ltwords = ltwordsfront + ltwordsbehind;
            }
            // pid is an int, so it is placed in the SQL without quotes or escaping.
            string sql = "select 1 from ProLtWords where PID=" + pid;

            DataTable dt = DBHandlerFactory.CreateDBHander("lorvonixseo").ExecuteDataTable(sql, true);

            if (dt.Rows.Count == 0)
            {
                sql = "insert into ProLtWords(PID,LtWords,IsFront) values('" + pid + "','" + EscapeSql(ltwords) + "','" + isFront + "') ";
            }
            else
            {
                sql = " update ProLtWords set LtWords='" + EscapeSql(ltwords) + "',IsFront=" + isFront + " where PID=" + pid;
            }

            int istr = DBHandlerFactory.CreateDBHander("lorvonixseo").ExecuteNonQuery(sql, true);

            return istr > 0;
        }
        #endregion

        #region CheckLtWords

        [AjaxPro.AjaxMethod]
        public int CheckLtWords(string ltWords)
        {
            // Exact match on the stored text, so a two-sided entry is found only if the caller
            // passes the joined form, e.g. "a|b".
            string sql = " select 1 from ProLtWords where LtWords='" + EscapeSql(ltWords) + "' ";

            DataTable dt = DBHandlerFactory.CreateDBHander("lorvonixseo").ExecuteDataTable(sql, true);

            // The row count: 0 means no entry has this text, and more than 1 means several share
            // it.
            return dt.Rows.Count;
        }
        #endregion

        #region GetLtWords

        [AjaxPro.AjaxMethod]
        public string GetLtWords(int pid)
        {
            // Returns the stored text as is, so for IsFront 2 the caller splits on "|". Returns ""
            // when the product has no row.
            string sql = " select LtWords from ProLtWords where PID=" + pid;

            DataTable dt = DBHandlerFactory.CreateDBHander("lorvonixseo").ExecuteDataTable(sql, true);

            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["LtWords"].ToString();
            }
            else
            {
                return "";
            }
        }

        [AjaxPro.AjaxMethod]
        public string GetLtWordsType(int pid)
        {
            string sql = " select IsFront from ProLtWords where PID=" + pid;

            DataTable dt = DBHandlerFactory.CreateDBHander("lorvonixseo").ExecuteDataTable(sql, true);

            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["IsFront"].ToString();
            }
            else
            {
                // "0" is returned for a missing row, so callers cannot tell it apart from a row
                // stored with IsFront 0.
                return "0";
            }
        }
        #endregion
        #region GetProID
        [AjaxPro.AjaxMethod]
        public string GetProID()
        {
            return CommonClass.Identity;
        }
        #endregion

        #endregion


        #region 橱窗营销
        #region 获取库存
        [AjaxPro.AjaxMethod]
        public static DataSet GetNInventory(int proID)
        {
            // Any exception, including a failed cast of the CGetData result, makes this return
            // null instead of a DataSet.
            try
            {
                using (DataSet ds = (DataSet)CFactory.CGetData("<NInventory needitem=\"Id,Unit,PriceUnit,IsSkuOffer,IsSkuTradeSupported\" IdProduct=\"" + proID + "\"/>"))
                {
                    return ds;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region 获取价格区间

        [AjaxPro.AjaxMethod]
        public DataSet GetNpriceRange(string nInventoryID)
        {
            try
            {
                // SecurityElement.Escape turns XML special characters in the id into entities so
                // it can sit inside the attribute value of the query.
                using (DataSet ds = (DataSet)CFactory.CGetData("<NPriceRange needitem=\"Id, Price,Range,ConvertPrice\"  IdNInventory=\"" + System.Security.SecurityElement.Escape(nInventoryID) + "\"/>"))
                {
                    return ds;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        [AjaxPro.AjaxMethod]
        public void UpdateNpriceRange(string npriceRangeID, string price, string range, string convertPrice)
        {
            // Builds a CCommonRule node with one NPriceRange child holding the new values, the
            // current local time, a GetTs stamp and OperateType 2, then posts it. A post result
            // other than 1 throws ExceptionHelper.Exception. The catch rethrows every exception,
            // so failures reach the AJAX caller rather than a return value.
            try
            {
                string ts = GetTs();
                string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                XmlNode rootNode = CommonClass.GetSysXmlNode("CCommonRule");
                XmlNode detailNode = CommonClass.AddChildXmlNode(rootNode, "NPriceRange");
                CommonClass.AddNodeAttribute(detailNode, "ID", npriceRangeID);
                CommonClass.AddNodeAttribute(detailNode, "Price", price);
                CommonClass.AddNodeAttribute(detailNode, "Range", range);
                CommonClass.AddNodeAttribute(detailNode, "ConvertPrice", convertPrice);
                CommonClass.AddNodeAttribute(detailNode, "UpdateTime", time);
                CommonClass.AddNodeAttribute(detailNode, "Ts", ts);
                CommonClass.AddNodeAttribute(detailNode, "OperateType", "2");
                if ((int)CFactory.CPostData(rootNode) != 1)
                {
                    throw ExceptionHelper.Exception;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion

        #region 获取产品属性
        [AjaxPro.AjaxMethod]
        public DataSet GetNProductFeature(string nInventoryID)
        {
            try
            {
                using (DataSet ds = (DataSet)CFactory.CGetData("<NProductFeature needitem=\"Id, Fid,Unit,MValues,Name,MValue\"  IdNInventory=\"" + System.Security.SecurityElement.Escape(nInventoryID) + "\"/>"))
                {
                    return ds;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        [AjaxPro.AjaxMethod]
        public void UpdateNProductFeature(string nProductFeatureID, string mValues, string name, string mValue)
        {
            // Same post pattern as UpdateNpriceRange, for one NProductFeature row: it throws when
            // CPostData does not return 1, and rethrows any exception.
            try
            {
                string ts = GetTs();
                string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                XmlNode rootNode = CommonClass.GetSysXmlNode("CCommonRule");
                XmlNode detailNode = CommonClass.AddChildXmlNode(rootNode, "NProductFeature");
                CommonClass.AddNodeAttribute(detailNode, "ID", nProductFeatureID);
                CommonClass.AddNodeAttribute(detailNode, "MValues", mValues);
                CommonClass.AddNodeAttribute(detailNode, "Name", name);
                CommonClass.AddNodeAttribute(detailNode, "MValue", mValue);
                CommonClass.AddNodeAttribute(detailNode, "UpdateTime", time);
                CommonClass.AddNodeAttribute(detailNode, "Ts", ts);
                CommonClass.AddNodeAttribute(detailNode, "OperateType", "2");
                if ((int)CFactory.CPostData(rootNode) != 1)
                {
                    throw ExceptionHelper.Exception;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion
        #endregion

        #region 更新库存

        [AjaxPro.AjaxMethod]
        public void UpdateNInventory(string id, string title, string content, string unit, string priceUnit)
        {
            // Same post pattern as UpdateNpriceRange, for one NInventory row. A null content
            // throws at the Replace calls, and that error is rethrown.
            try
            {
                string ts = GetTs();
                string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                XmlNode rootNode = CommonClass.GetSysXmlNode("CCommonRule");
                XmlNode detailNode = CommonClass.AddChildXmlNode(rootNode, "NInventory");
                CommonClass.AddNodeAttribute(detailNode, "ID", id);
                CommonClass.AddNodeAttribute(detailNode, "Subject", title);
                // Replaces quotes, < and > with entity text and removes the "&" of "&nbsp"; other
                // "&" characters are kept. Example: a<b&nbsp; becomes a&lt;bnbsp;
                CommonClass.AddNodeAttribute(detailNode, "Details", content.Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("&nbsp", "nbsp"));
                CommonClass.AddNodeAttribute(detailNode, "Unit", unit);
                CommonClass.AddNodeAttribute(detailNode, "PriceUnit", priceUnit);
                CommonClass.AddNodeAttribute(detailNode, "UpdateTime", time);
                CommonClass.AddNodeAttribute(detailNode, "Ts", ts);
                CommonClass.AddNodeAttribute(detailNode, "OperateType", "2");
                if ((int)CFactory.CPostData(rootNode) != 1)
                {
                    throw ExceptionHelper.Exception;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #endregion

        #region Sku
        [AjaxPro.AjaxMethod]
        public DataSet GetSku(string nInventoryID)
        {
            try
            {
                // needitem "*" requests every column of the matching NSku rows. Any failure
                // returns null.
                using (DataSet ds = (DataSet)CFactory.CGetData("<NSku needitem=\"*\"  IdNInventory=\"" + System.Security.SecurityElement.Escape(nInventoryID) + "\"/>"))
                {
                    return ds;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        [AjaxPro.AjaxMethod]
        public DataSet GetSkuChild(string skuID)
        {
            try
            {
                // Child rows of one NSku, all columns; null on any failure.
                using (DataSet ds = (DataSet)CFactory.CGetData("<NSkuChild needitem=\"*\"  IdNSku=\"" + System.Security.SecurityElement.Escape(skuID) + "\"/>"))
                {
                    return ds;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #region 获取时间戳

        public string GetTs()
        {
            // Treats 1970-01-01 00:00 as UTC and converts it to local clock time, so subtracting
            // it from local DateTime.Now gives about Unix milliseconds. If the zone's offset in
            // 1970 differs from today's, for example because of daylight saving, the result shifts
            // by that difference.
            DateTime dt1 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            DateTime dt2 = DateTime.Now;
            // Rounded away from zero to whole milliseconds before it is formatted as a string.
            long ts = (long)Math.Round((dt2 - dt1).TotalMilliseconds, MidpointRounding.AwayFromZero);
            return ts.ToString();
        }
        #endregion

        #region 站点风格
        private string ReadTxt(string file)
        {
            // Reads files only from the /pages/TKey/ folder of the site; a missing file gives "".
            string path = Server.MapPath("/pages/TKey/");

            FileStream fileStream = null;
            StreamReader streamReader = null;
            if (!File.Exists(path + file))
                return "";
            fileStream = new FileStream(path + file, FileMode.Open, FileAccess.Read);
            // Decoded as GB2312, then trimmed of surrounding whitespace.
            streamReader = new StreamReader(fileStream, System.Text.Encoding.GetEncoding("GB2312"));
            // 定位流的阅读位置
            streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
            // 读取的配置信息
            string readFile = streamReader.ReadToEnd().Trim();
            // 关闭流
            streamReader.Close();
            fileStream.Close();
            return readFile;
        }
        #endregion
        [AjaxPro.AjaxMethod]
        public string GetImageName()
        {
            // Posts an empty body to the cms_response handler and returns the reply text
            // unchanged.
            return HttpHelper.HttpPost("http://demo.example/pages/cms_response.ashx", "");
        }


        #region 产品静态化
        [AjaxPro.AjaxMethod]
        public string GetContentsConfig()
        {

            string filePath = HttpContext.Current.Server.MapPath("~/pages/seo/ProPathEdit.txt");

            // Returns "1" whenever ProPathEdit.txt exists and "0" otherwise. The file's content is
            // not read here, while GetContents requires the content to be exactly "1".
            string flage = "0";
            if (File.Exists(filePath))
            {
                flage = "1";
            }
            return flage;
        }
        /// <summary>
        /// 产品静态路径配置
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public string GetContents(string id, string proName, string oldProName)
        {
            // Returns the static page file name for a product. When the config file holds exactly
            // "1", the name is derived from proName. Otherwise a new product (empty id) gets
            // "@@.html" and an existing one gets "".
            string contents = string.Empty;

            string filePath = HttpContext.Current.Server.MapPath("~/pages/seo/ProPathEdit.txt");

            string flage = string.Empty;

            if (File.Exists(filePath))
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader sr = new StreamReader(fs, Encoding.Default))
                    {
                        // Compared below without trimming, so a trailing newline or space in the
                        // file means the derived naming is not used.
                        flage = sr.ReadToEnd();
                    }
                }
            }

            if (flage == "1")
            {
                char[] ch = proName.ToCharArray();

                StringBuilder sb = new StringBuilder();

                // Spaces become "-", letters and digits stay, other characters are dropped, and
                // the result is lowercased. Example: "Red Cup 2!" gives red-cup-2.
                for (int i = 0; i < ch.Length; i++)
                {
                    if (ch[i] == ' ')
                    {
                        ch[i] = '-';
                        sb.Append(ch[i]);
                    }
                    else
                    {
                        // A character IsValidChar accepts is replaced by one letter instead of
                        // being dropped.
                        if (Microsoft.International.Converters.PinYinConverter.ChineseChar.IsValidChar(ch[i]))
                        {

                            Microsoft.International.Converters.PinYinConverter.ChineseChar cc = new Microsoft.International.Converters.PinYinConverter.ChineseChar(ch[i]);
                            // Keeps only the first character of the first pinyin reading, so each
                            // such character adds one letter; ToLower later lowercases it.
                            ch[i] = cc.Pinyins[0].ToCharArray()[0];
                        }
                        else
                        {
                            if (!char.IsLetterOrDigit(ch[i]))
                            {
                                ch[i] = ' ';
                            }
                        }

                        if (!ch[i].Equals(' '))
                            sb.Append(ch[i]);
                    }
                }

                contents = sb.ToString().ToLower();


                // Looks up products whose contents match the base name, highest id first; only the
                // first row is used to choose a suffix.
                using (DataSet ds = (DataSet)CFactory.CGetData("<Products  needitem=\"id,contents\"  contents=\"" + contents + "\" orderby=\"id desc\"/>"))
                {

                    if (string.IsNullOrEmpty(id))
                    {
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            string existingContents = ds.Tables[0].Rows[0]["contents"].ToString();
                            int suffixNumber = 0;
                            try
                            {
                                // The suffix is what is left of the existing value after removing
                                // ".html" and the base name, plus one. Example: existing
                                // red-cup2.html with base red-cup leaves "2", giving red-cup3. If
                                // the rest is not a number, e.g. existing red-cup.html leaves "",
                                // Convert.ToInt32 throws and the base simply gets "1".
                                suffixNumber = Convert.ToInt32(existingContents.Replace(".html", "").Replace(contents, ""));
                                contents = contents + (suffixNumber + 1);
                            }
                            catch (Exception ex)
                            {
                                contents = contents + 1;
                            }
                        }
                    }
                    else
                    {
                        // For an existing product whose name is unchanged, the result is empty; a
                        // renamed product follows the same suffix rule as a new one.
                        if (proName == oldProName)
                        {
                            contents = string.Empty;
                        }
                        else
                        {
                            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                            {
                                string existingContents = ds.Tables[0].Rows[0]["contents"].ToString();
                                int suffixNumber = 0;
                                try
                                {
                                    suffixNumber = Convert.ToInt32(existingContents.Replace(".html", "").Replace(contents, ""));
                                    contents = contents + (suffixNumber + 1);
                                }
                                catch (Exception ex)
                                {
                                    contents = contents + 1;
                                }
                            }
                        }
                    }
                }

                // ".html" is added only to a non-empty name, so the unchanged-name case returns
                // "".
                if (!string.IsNullOrEmpty(contents))
                {
                    contents += ".html";
                }
            }
            else
            {
                if (string.IsNullOrEmpty(id))
                {
                    contents = "@@.html";
                }
                else
                {
                    contents = string.Empty;
                }
            }
            return contents;
        }
        #endregion
    }
}
