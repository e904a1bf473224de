/*
 * Serves AJAX calls from the product editor, dispatching on the "flag" request value and writing
 * each method's return value straight into the response. It stores and reads product long-tail
 * words in the ProLtWords table through a database handler obtained by name. It builds a URL alias
 * from a product name, reports whether alias editing is on by checking the file that
 * SetProContents writes, and posts the newest product to a bound microblog account. Other public
 * methods read or update inventory, price-range, feature and SKU records by passing XML query
 * strings to BusinessRules.CFactory, and many of them catch exceptions and return null, false or
 * an empty DataSet.
 */
using System;
using System.IO;
using System.Web;
using System.Data;
using System.Data.OleDb;
using System.Text;
using CommonLibrary;
using System.Xml;
using nest.admin.pages.User;
using System.Configuration;
namespace nest.admin.pages.ashx.Product
{
    /// <summary>
    /// ProductEdit 的摘要说明
    /// </summary>
    public class ProductEdit : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {


            // A missing or unknown flag matches no case and leaves the response empty. Bool
            // results are written as "True" or "False", and CheckLtWords writes its row count as
            // text.
            switch (context.Request["flag"])
            {
                case "GetContentsConfig":
                    context.Response.Write(this.GetContentsConfig());//获取自定义别名配置
                    break;
                case "CheckLtWords":
                    context.Response.Write(this.CheckLtWords(context));//检查长尾词唯一
                    break;
                case "GetLtWords":
                    context.Response.Write(this.GetLtWords(context));//获取长尾词
                    break;
                case "SaveProLtWords":
                    context.Response.Write(this.SaveProLtWords(context)); //保存产品的长尾词
                    break;
                case "PWeiBo":
                    context.Response.Write(this.PWeiBo(context)); //新增微博
                    break;
               
                case "UpdateProLtWords":
                    context.Response.Write(this.UpdateProLtWords(context));//更新产品的长尾词
                    break;
                case "GetNInventory": //获取是否填充自建阿里信息
                    // The DataSet is serialized with Json.NET; when GetNInventory catches an error
                    // and returns null, the response body is "null".
                    context.Response.Write(Newtonsoft.Json.JsonConvert.SerializeObject(GetNInventory(context)));
                    break;
                case "GetContents":
                    context.Response.Write(this.GetContents(context)); //获取相关别名
                    break;

            }
        }
        /// <summary>
        /// 发布微博
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool PWeiBo(HttpContext context)
        {

            // Builds a post from the product with the highest id and sends it under the first
            // bound user's name. Any exception returns false, but true is returned when
            // getbinduser gives null and nothing is posted.
            try
            {
                string compcid = string.Empty;
                DataSet compds = this.GetCompanyInfo();
                if (compds != null && compds.Tables.Count > 0 && compds.Tables[0].Rows.Count > 0)
                {
                    // The company CID becomes a path segment of the image URL; it stays empty when
                    // the company query returns no row.
                    compcid = compds.Tables[0].Rows[0]["CID"].ToString();
                }
                // A fixed image host is used when the cmsimgshow setting is missing.
                string cmsimgshow = ConfigurationManager.AppSettings["cmsimgshow"] == null ? "http://cmsimgshow.example/" : ConfigurationManager.AppSettings["cmsimgshow"];
                //保存微博
                weibo w = new weibo();
                DataSet bindds = w.getbinduser();
                if (bindds != null)
                {

                    string comp = "<Company pagesize=\"1\" needitem=\"url\" orderby=\"ID desc\" />";
                    DataSet compds2 = (DataSet)BusinessRules.CFactory.CGetData(comp);
                    // Only "url" is requested, so column 0 of the newest Company row is the site
                    // URL that prefixes the product link.
                    string compurl = compds2.Tables[0].Rows[0][0].ToString();

                    using (DataSet ds = (DataSet)BusinessRules.CFactory.CGetData("<Products needitem=\"id,productname,remark,path,contents,typeid1,typeid2\" pagesize=\"1\" orderby=\"id desc\"/>"))
                    {
                        //产品标题+备注
                        string str = ds.Tables[0].Rows[0]["productname"].ToString() + ":" + CGenerate.getStrLength(ds.Tables[0].Rows[0]["remark"].ToString(), 80) + "...";

                        //产品链接
                        if (BusinessEntitys.CEntityBase.DbClientType == CommonLibrary.DbClientType.Access)
                        {
                            // On Access the link is built from the numeric id, for example
                            // compurl/supply/15.html for id 15.
                            str += "(" + compurl + "/supply/" + ds.Tables[0].Rows[0]["id"].ToString() + ".html)";
                        }
                        else
                        {
                            string urlcontents = ds.Tables[0].Rows[0]["contents"].ToString();

                            // Fetches the contents alias of both category ids in one query
                            // document.
                            DataSet productTypeDs = (DataSet)BusinessRules.CFactory.CGetData("<query><ProductType needitem=\"contents\" id=\"" + ds.Tables[0].Rows[0]["typeid1"] + "\"/><ProductType needitem=\"contents\" id=\"" + ds.Tables[0].Rows[0]["typeid2"] + "\"/></query>");
                            if (productTypeDs != null && productTypeDs.Tables.Count > 0)
                            {
                                string productUrl = compurl + "/supply/";
                                // Each row of the first result table adds its contents value as a
                                // path segment, followed by the product's own contents and a
                                // slash. For example, segments "a" and "b" with contents "pump"
                                // give compurl/supply/a/b/pump/.
                                foreach (DataRow row in productTypeDs.Tables[0].Rows)
                                {
                                    productUrl += row["contents"] + "/";
                                }
                                productUrl += urlcontents + "/";
                                str += "(" + productUrl + ")";
                            }
                        }


                        //产品主图
                        string path = !ds.Tables[0].Rows[0]["path"].ToString().Equals("") ? (cmsimgshow + compcid + "/" + ds.Tables[0].Rows[0]["path"]) : "";


                        CWeibo.CPostWeiBoData(bindds.Tables[0].Rows[0]["username"].ToString(), str, path);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// 保存产品长尾词
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool SaveProLtWords(HttpContext context)
        {
            string ltwordsfront = HttpUtility.UrlDecode(context.Request["ltwordsfront"]);
            string ltwordsbehind = HttpUtility.UrlDecode(context.Request["ltwordsbehind"]);
            // Convert.ToInt32 turns a missing isFront into 0, while a non-numeric value throws
            // FormatException, which this method does not catch.
            int isfront = Convert.ToInt32(context.Request["isFront"]);
            string ltwords = "";
            // When isFront is 2, both parts are kept as "front|behind", with any empty part
            // replaced by a space. For example, front "abc" with an empty behind part gives "abc|
            // ". For any other isFront value the two parts are simply joined.
            if (isfront == 2)
            {
                if (string.IsNullOrEmpty(ltwordsfront))
                    ltwordsfront = " ";
                if (string.IsNullOrEmpty(ltwordsbehind))
                    ltwordsbehind = " ";
                ltwords = ltwordsfront + "|" + ltwordsbehind; //前置长尾词|后置长尾词
            }
            else
            {
                ltwords = ltwordsfront + ltwordsbehind;
            }
            // The PID comes from CommonClass.Identity rather than from the request.
            string pid = CommonClass.Identity;
            // Text values go through EscapeSql, and isfront is an int, so nothing else needs
            // quoting.
            string sql = " insert into ProLtWords(PID,LtWords,IsFront) values('" + EscapeSql(pid) + "','" + EscapeSql(ltwords) + "','" + isfront + "') ";
            int result = EAD.Framework.DBHandlerFactory.CreateDBHander("lorvonixseo").ExecuteNonQuery(sql, true);
            // Success means the insert affected at least one row.
            return result > 0;
        }

        /// <summary>
        /// 更新产品长尾词
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool UpdateProLtWords(HttpContext context)
        {
            string ltwordsfront = HttpUtility.UrlDecode(context.Request["ltwordsfront"]);
            string ltwordsbehind = HttpUtility.UrlDecode(context.Request["ltwordsbehind"]);
            int isfront = Convert.ToInt32(context.Request["isFront"]);
            // pid is parsed to an int so it can be placed in the SQL unquoted; the same isFront
            // and missing-value rules as SaveProLtWords apply.
            int pid = Convert.ToInt32(context.Request["pid"]);
            string ltwords = "";
            if (isfront == 2)
            {
                if (string.IsNullOrEmpty(ltwordsfront))
                    ltwordsfront = " ";
                if (string.IsNullOrEmpty(ltwordsbehind))
                    ltwordsbehind = " ";
                ltwords = ltwordsfront + "|" + ltwordsbehind;
            }
            else
            {
                ltwords = ltwordsfront + ltwordsbehind;
            }
            // Checks for an existing row first, so each PID is inserted once and later calls
            // update that row instead.
            string sql = "select 1 from ProLtWords where PID=" + pid;
            DataTable db = EAD.Framework.DBHandlerFactory.CreateDBHander("lorvonixseo").ExecuteDataTable(sql, true);
            if (db.Rows.Count == 0)
            {
                sql = "insert into ProLtWords(PID,LtWords,IsFront) values('" + pid + "','" + EscapeSql(ltwords) + "','" + isfront + "') ";
            }
            else
            {
                sql = " update ProLtWords set LtWords='" + EscapeSql(ltwords) + "',IsFront=" + isfront + " where PID=" + pid;
            }

            int result = EAD.Framework.DBHandlerFactory.CreateDBHander("lorvonixseo").ExecuteNonQuery(sql, true);
            return result > 0;
        }
        /// <summary>
        /// 检查长尾词唯一
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public int CheckLtWords(HttpContext context)
        {
            string ltwords = HttpUtility.UrlDecode(context.Request["ltWords"]);
            // Returns how many rows hold exactly this text, so 0 means the wording is not yet
            // used. The value is compared as stored, including the "front|behind" form.
            string sql = " select 1 from ProLtWords where LtWords='" + EscapeSql(ltwords) + "' ";
            DataTable result = EAD.Framework.DBHandlerFactory.CreateDBHander("lorvonixseo").ExecuteDataTable(sql, true);
            return result.Rows.Count;
        }

        /// <summary>
        /// 获取长尾词
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public string GetLtWords(HttpContext context)
        {
            // This default is returned whenever no row exists for the PID.
            string result = "{\"LtWords\":\"\",\"IsFront\":\"0\"}";
            string pid = context.Request["pid"];
            int pidValue;
            // A missing or non-numeric pid leaves pidValue at 0, so the query then looks up PID=0.
            int.TryParse(pid, out pidValue);
            string sql = " select LtWords,IsFront from ProLtWords where PID=" + pidValue;
            DataTable dt = EAD.Framework.DBHandlerFactory.CreateDBHander("lorvonixseo").ExecuteDataTable(sql, true);
            if (dt.Rows.Count > 0)
            {
                // Only the first matching row is returned, with LtWords and IsFront copied in as
                // strings.
                result = "{\"LtWords\":\"" + dt.Rows[0]["LtWords"].ToString() + "\",\"IsFront\":\"" + dt.Rows[0]["IsFront"].ToString() + "\"}";
                return result;
            }
            else
            {
                return result;
            }

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; null
            // becomes an empty string. For example, it's becomes it''s.
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        ///  获取产品编号
        /// </summary>
        /// <returns></returns>
        public string GetProID()
        {
            return CommonClass.Identity;
        }

        /// <summary>
        /// 获取分单位价格
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static DataSet GetNInventory(HttpContext context)
        {
            // The pid is parsed outside the try block, so a non-numeric pid throws to the caller
            // instead of returning null.
            int pid = Convert.ToInt32(context.Request["pid"]);
            try
            {
                using (DataSet ds = (DataSet)BusinessRules.CFactory.CGetData("<NInventory needitem=\"Id,Unit,PriceUnit,IsSkuOffer,IsSkuTradeSupported\" IdProduct=\"" + pid + "\"/>"))
                {
                    // The using block disposes the DataSet as it is returned, but a DataSet keeps
                    // its tables after Dispose, so the caller still receives the rows.
                    return ds;
                }

            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 根据NInventoryID获取NPriceRange
        /// </summary>
        /// <param name="nInventoryID"></param>
        /// <returns></returns>
        public DataSet GetNpriceRange(string nInventoryID)
        {
            try
            {
                // nInventoryID is inserted directly into the IdNInventory attribute of the query
                // document.
                using (DataSet ds = (DataSet)BusinessRules.CFactory.CGetData("<NPriceRange needitem=\"Id, Price,Range,ConvertPrice\"  IdNInventory=\"" + nInventoryID + "\"/>"))
                {
                    return ds;
                }

            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 更新NPriceRange
        /// </summary>
        /// <param name="npriceRangeID"></param>
        /// <param name="price"></param>
        /// <param name="range"></param>
        /// <param name="convertPrice"></param>
        public void UpdateNpriceRange(string npriceRangeID, string price, string range, string convertPrice)
        {
            try
            {
                //获取时间戳
                string ts = this.GetTs();
                string date = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Builds a CCommonRule node with one NPriceRange child that carries the new
                // values, a local UpdateTime, a millisecond Ts from GetTs and OperateType "2",
                // then posts it. Any failure is swallowed, so the caller cannot tell whether it
                // worked.
                XmlNode parentXmlNode = CommonClass.GetSysXmlNode("CCommonRule");
                XmlNode xmlnode = CommonClass.AddChildXmlNode(parentXmlNode, "NPriceRange");
                CommonClass.AddNodeAttribute(xmlnode, "ID", npriceRangeID);
                CommonClass.AddNodeAttribute(xmlnode, "Price", price);
                CommonClass.AddNodeAttribute(xmlnode, "Range", range);
                CommonClass.AddNodeAttribute(xmlnode, "ConvertPrice", convertPrice);
                CommonClass.AddNodeAttribute(xmlnode, "UpdateTime", date);
                CommonClass.AddNodeAttribute(xmlnode, "Ts", ts);
                CommonClass.AddNodeAttribute(xmlnode, "OperateType", "2");
                BusinessRules.CFactory.CPostData(parentXmlNode);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 根据nInventoryID查询NProductFeature
        /// </summary>
        /// <param name="nInventoryID"></param>
        /// <returns></returns>
        public DataSet GetNProductFeature(string nInventoryID)
        {
            try
            {
                using (DataSet ds = (DataSet)BusinessRules.CFactory.CGetData("<NProductFeature needitem=\"Id, Fid,Unit,MValues,Name,MValue\"  IdNInventory=\"" + nInventoryID + "\"/>"))
                {
                    return ds;
                }

            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 更新NProductFeature
        /// </summary>
        /// <returns></returns>
        public void UpdateNProductFeature(string nProductFeatureID, string mValues, string name, string mValue)
        {
            try
            {
                //获取时间戳
                string ts = this.GetTs();
                string date = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Follows the same post pattern as UpdateNpriceRange; only ID, Name, MValue,
                // UpdateTime, Ts and OperateType are sent.
                XmlNode parentXmlNode = CommonClass.GetSysXmlNode("CCommonRule");
                XmlNode xmlnode = CommonClass.AddChildXmlNode(parentXmlNode, "NProductFeature");
                CommonClass.AddNodeAttribute(xmlnode, "ID", nProductFeatureID);
                CommonClass.AddNodeAttribute(xmlnode, "Name", name);
                CommonClass.AddNodeAttribute(xmlnode, "MValue", mValue);
                CommonClass.AddNodeAttribute(xmlnode, "UpdateTime", date);
                CommonClass.AddNodeAttribute(xmlnode, "Ts", ts);
                CommonClass.AddNodeAttribute(xmlnode, "OperateType", "2");
                BusinessRules.CFactory.CPostData(parentXmlNode);
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// 更新Ninventory
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="unit"></param>
        /// <param name="priceUnit"></param>
        public void UpdateNInventory(string id, string title, string content, string unit, string priceUnit)
        {
            try
            {

                //获取时间戳
                string ts = this.GetTs();
                string date = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                XmlNode parentXmlNode = CommonClass.GetSysXmlNode("CCommonRule");
                XmlNode xmlnode = CommonClass.AddChildXmlNode(parentXmlNode, "NInventory");
                CommonClass.AddNodeAttribute(xmlnode, "ID", id);
                CommonClass.AddNodeAttribute(xmlnode, "Subject", title);
                // Quotes and angle brackets become entities, then "&nbsp" is cut to "nbsp". For
                // example, <p>a&nbsp;b</p> becomes &lt;p&gt;anbsp;b&lt;/p&gt;. A null content
                // throws, and that exception is swallowed below.
                CommonClass.AddNodeAttribute(xmlnode, "Details", content.Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("&nbsp", "nbsp"));
                CommonClass.AddNodeAttribute(xmlnode, "Unit", unit);
                CommonClass.AddNodeAttribute(xmlnode, "PriceUnit", priceUnit);
                CommonClass.AddNodeAttribute(xmlnode, "UpdateTime", date);
                CommonClass.AddNodeAttribute(xmlnode, "Ts", ts);
                CommonClass.AddNodeAttribute(xmlnode, "OperateType", "2");
                BusinessRules.CFactory.CPostData(parentXmlNode);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 获取sku
        /// </summary>
        /// <param name="nInventoryID"></param>
        /// <returns></returns>
        public DataSet GetSku(string nInventoryID)
        {
            try
            {
                // needitem "*" asks for every column of the SKU rows linked to the inventory.
                using (DataSet ds = (DataSet)BusinessRules.CFactory.CGetData("<NSku needitem=\"*\"  IdNInventory=\"" + nInventoryID + "\"/>"))
                {
                    return ds;
                }

            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取sku子项
        /// </summary>
        /// <param name="skuID"></param>
        /// <returns></returns>
        public DataSet GetSkuChild(string skuID)
        {
            try
            {
                // Child rows are looked up by their parent SKU id through IdNSku.
                using (DataSet ds = (DataSet)BusinessRules.CFactory.CGetData("<NSkuChild needitem=\"*\"  IdNSku=\"" + skuID + "\"/>"))
                {
                    return ds;
                }

            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns></returns>
        public string GetTs()
        {
            //时间戳
            DateTime time = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            DateTime now = System.DateTime.Now;
            long ts = (long)Math.Round((now - time).TotalMilliseconds, MidpointRounding.AwayFromZero);
            return ts.ToString();
        }
        /// <summary>
        /// 随机产生图片编号
        /// </summary>
        /// <returns></returns>
        public string GetImageName()
        {
            // Returns whatever body the fixed endpoint sends back to an empty POST.
            return HttpHelper.HttpPost("http://demo.example/pages/cms_response.ashx", "");
        }



        /// <summary>
        ///  获取自定义别名配置
        /// </summary>
        /// <returns></returns>
        public string GetContentsConfig()
        {
            // Only the file's existence is checked here, so a file that contains "0" still reports
            // "1". GetContents, in contrast, generates aliases only when the file's text is
            // exactly "1".
            string configfile = HttpContext.Current.Server.MapPath("~/pages/seo/ProPathEdit.txt");
            string configStr = "0";
            if (File.Exists(configfile))
            {
                configStr = "1";
            }
            return configStr;
        }
        /// <summary>
        /// 获取产品别名
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public string GetContents(HttpContext context)
        {

            // An empty pid means the product is new; otherwise an existing product is being
            // edited.
            string id = context.Request["pid"];

            string productname = HttpUtility.UrlDecode(context.Request["txtProductName"]);
            string oldproductname = HttpUtility.UrlDecode(context.Request["txtOldProName"]);

            string returncontents = string.Empty;
            string configfile = HttpContext.Current.Server.MapPath("~/pages/seo/ProPathEdit.txt");
            string configStr = string.Empty;
            if (File.Exists(configfile))
            {
                using (FileStream fileStream = new FileStream(configfile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader reader = new StreamReader(fileStream, Encoding.Default))
                    {
                        // Encoding.Default matches the encoding SetProContents uses to write this
                        // file.
                        configStr = reader.ReadToEnd();
                    }
                }
            }

            // The comparison is exact, so whitespace or a newline around the 1 turns alias
            // generation off.
            if (configStr == "1")
            {

                // A missing txtProductName leaves productname null, and ToCharArray then throws,
                // which this method does not catch.
                char[] chars = productname.ToCharArray();
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < chars.Length; i++)
                {
                    // Each space becomes '-' and is kept. A Chinese character is replaced by the
                    // first letter of its first pinyin reading. Any other character that is
                    // neither a letter nor a digit becomes a space and is dropped. For example,
                    // "Pump X-2" becomes pump-x2.
                    if (chars[i] == ' ')
                        chars[i] = '-';
                    else
                    {
                        if (Microsoft.International.Converters.PinYinConverter.ChineseChar.IsValidChar(chars[i]))
                        {
                            Microsoft.International.Converters.PinYinConverter.ChineseChar ch = new Microsoft.International.Converters.PinYinConverter.ChineseChar(chars[i]);
                            chars[i] = ch.Pinyins[0].ToCharArray()[0];
                        }
                        else
                        {
                            if (!char.IsLetterOrDigit(chars[i]))
                            {
                                chars[i] = ' ';
                            }
                        }
                    }
                    if (chars[i].Equals(' '))
                    {
                        continue;
                    }
                    builder.Append(chars[i]);
                }
                returncontents = builder.ToString().ToLower();
                // Looks up products carrying this alias, newest id first, to decide on a numeric
                // suffix.
                using (DataSet ds = (DataSet)BusinessRules.CFactory.CGetData("<Products  needitem=\"id,contents\"  contents=\"" + returncontents + "\" orderby=\"id desc\"/>"))
                {
                    if (string.IsNullOrEmpty(id))
                    {

                        // For a new product that collides with an existing alias, the newest
                        // match's contents has ".html" and the base alias removed, and the
                        // remainder is parsed as a counter. For example, "pump2.html" leaves 2,
                        // giving pump3. For "pump.html" the remainder is empty, parsing throws,
                        // and the catch gives pump1.
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            string dsearch = ds.Tables[0].Rows[0]["contents"].ToString();
                            int i = 0;
                            try
                            {
                                i = Convert.ToInt32(dsearch.Replace(".html", "").Replace(returncontents, ""));
                                returncontents = returncontents + (i + 1);
                            }
                            catch (Exception ex)
                            {
                                returncontents = returncontents + 1;
                            }
                        }
                    }
                    else
                    {
                        // When an existing product keeps its name, an empty result means the alias
                        // is left unchanged.
                        if (productname == oldproductname)
                        {
                            returncontents = string.Empty;
                        }
                        else
                        {
                            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                            {
                                string dsearch = ds.Tables[0].Rows[0]["contents"].ToString();
                                int i = 0;
                                try
                                {
                                    i = Convert.ToInt32(dsearch.Replace(".html", "").Replace(returncontents, ""));
                                    returncontents = returncontents + (i + 1);
                                }
                                catch (Exception ex)
                                {
                                    returncontents = returncontents + 1;
                                }
                            }
                        }
                    }
                }
                // ".html" is added only to a non-empty alias, so the empty result for an unchanged
                // name passes through as is.
                if (!string.IsNullOrEmpty(returncontents))
                {
                    returncontents = returncontents + ".html";
                }
            }
            else
            {
                // With aliases off, a new product gets the literal "@@.html" and an edited one
                // gets an empty string.
                if (string.IsNullOrEmpty(id))
                    returncontents = "@@" + ".html";
                else
                    returncontents = string.Empty;
            }
            return returncontents;
        }

        /// <summary>
        /// 获取公司信息CID
        /// </summary>
        /// <returns></returns>
        public DataSet GetCompanyInfo()
        {
            // Starting with an empty DataSet means a failed query returns an empty set rather than
            // null, which PWeiBo's table-count check handles.
            DataSet ds = new DataSet();
            try
            {
                string comp = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao,CompanyName,Url\" orderby=\"ID desc\" />";
                ds = (DataSet)BusinessRules.CFactory.CGetData(comp);
            }
            catch (Exception ex)
            {

            }
            return ds;
        }

        public bool IsReusable
        {
            get
            {
                // Returning false makes ASP.NET create a new handler instance for each request.
                return false;
            }
        }
    }
}
