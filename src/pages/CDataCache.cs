/*
 * Lazily loads site-wide data tables into static fields and returns them to callers in this
 * namespace. Most tables come from CFactory.CGetData with an XML query descriptor, and the three
 * word lists come from direct SQL on the "nestcmsseo" handler. News, NewsType, ProductType,
 * Products and Company reload whenever their CacheUpdate flag is set, while the other cached
 * tables load once and reload only after their setter assigns null. ProductType, Products and
 * ProductsAspx fill an arcurl column with page addresses, and product addresses build on their
 * category's arcurl. KeyInfo in turn reads Company, ProductType and Products, so reading it can
 * trigger those loads first.
 */
using System;
using System.Configuration;
using System.Data;
using System.Collections.Generic;
using CommonLibrary;
using Newtonsoft.Json.Linq;
using BusinessRules;
using BusinessEntitys;
using EAD.Framework;

namespace nest.admin.pages
{
    /// <summary>
    /// 公共数据缓存
    /// </summary>
    public class CDataCache
    {
        #region <<成员>>

        /// <summary>
        /// 新闻表
        /// </summary>
        private static DataTable _News = null;
        /// <summary>
        /// Returns the cached news table, reloading it on first use or when CacheUpdate.NewsUpdate
        /// is set. On the Access client type, begintime is converted to a date-only string.
        /// </summary>
        internal static DataTable News
        {
            get
            {
                if (_News == null || CacheUpdate.NewsUpdate)
                {
                    // The flag is cleared before querying, so a failed load does not leave it set.
                    // The next read retries only if _News is still null.
                    CacheUpdate.NewsUpdate = false;
                    bool IsAccess = CEntityBase.DbClientType == DbClientType.Access;
                    // needitem adds an empty arcurl column to every row, and IsDel="0" limits the
                    // result to rows with IsDel 0.
                    string XmlParam = @"<News needitem=""*,'' as arcurl"" IsDel=""0"" />";
                    if (IsAccess)
                    {
                        // On Access the query also returns begintime under the alias begintime1,
                        // so the loop below can rebuild begintime from it.
                        XmlParam = @"<News needitem=""*,begintime as begintime1,'' as arcurl"" IsDel=""0"" />";
                    }
                    using (DataSet ds = (DataSet)CFactory.CGetData(XmlParam))
                    {
                        if (IsAccess)
                        {
                            ds.Tables[0].Columns.Add("begintime", typeof(String));
                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                // Each row's begintime becomes the begintime1 value formatted as
                                // "yyyy-MM-dd", with the time part dropped.
                                row["begintime"] = ((DateTime)row["begintime1"]).ToString("yyyy-MM-dd");
                            }
                            ds.Tables[0].Columns.Remove("begintime1");
                            // After the helper column is removed, AcceptChanges marks the
                            // converted rows as unchanged rather than modified.
                            ds.AcceptChanges();
                        }
                        // The table is kept by reference, so it stays usable after the using block
                        // disposes its DataSet.
                        _News = ds.Tables[0];
                    }
                }
                return _News;
            }
            set
            {
                _News = value;
            }
        }
        /// <summary>
        /// 新闻类型表
        /// </summary>
        private static DataTable _NewsType = null;
        /// <summary>
        /// Returns the news type table, reloading it on first use or when
        /// CacheUpdate.NewsTypeUpdate is set. It is returned as queried, with an empty arcurl
        /// column.
        /// </summary>
        internal static DataTable NewsType
        {
            get
            {
                if (_NewsType == null || CacheUpdate.NewsTypeUpdate)
                {
                    CacheUpdate.NewsTypeUpdate = false;
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<NewsType needitem=""*,'' as arcurl"" IsDel=""0"" />"))
                    {
                        _NewsType = ds.Tables[0];
                    }
                }
                return _NewsType;
            }
            set
            {
                _NewsType = value;
            }
        }
        /// <summary>
        /// 产品分类表
        /// </summary>
        private static DataTable _ProductType = null;
        /// <summary>
        /// Returns the product category table with arcurl filled for each row. Top-level rows get
        /// "/Contents/", and child rows get their parent's Contents followed by their own. It
        /// reloads on first use or when CacheUpdate.ProductTypeUpdate is set.
        /// </summary>
        internal static DataTable ProductType
        {
            get
            {
                if (_ProductType == null || CacheUpdate.ProductTypeUpdate)
                {
                    CacheUpdate.ProductTypeUpdate = false;
                    // The path column comes back already prefixed with "/uploads/cp/". arcurl
                    // starts empty and is filled by the loop.
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<ProductType needitem=""ID, TypeName, ParentID, tj, Info, Contents, '/uploads/cp/'+path as path, IsDel,'' as arcurl"" IsDel=""0"" />"))
                    {
                        #region 获取地址
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            // ParentID 0 marks a top-level category. int.Parse throws if ParentID
                            // is empty or not numeric.
                            if (int.Parse(row["ParentID"].ToString()) == 0)
                            {

                                // The branch depends on whether supply\seo.txt exists under the
                                // site root given by Server.MapPath("/"). This needs a live
                                // HttpContext.
                                if (!System.IO.File.Exists(System.Web.HttpContext.Current.Server.MapPath("/") + "\\supply\\seo.txt"))
                                {
                                    // Both outcomes give the same arcurl, for example Contents
                                    // "pump" gives "/pump/". The only difference is that when a
                                    // directory named by Contents exists under the site root, its
                                    // Contents value is also posted back with OperateType 2.
                                    if (System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("/") + row["Contents"]))
                                    {
                                        string col = row["Contents"].ToString();
                                        CFactory.CPostData("<ProductType ID=\"" + row["ID"].ToString() + "\" Contents=\"" + col + "\" OperateType=\"2\"/>");
                                        row["arcurl"] = "/" + col + "/";
                                        row["Contents"] = col;
                                    }
                                    else
                                    {
                                        row["arcurl"] = "/" + row["Contents"] + "/";
                                    }
                                }
                                else
                                {
                                    row["arcurl"] = "/" + row["Contents"] + "/";
                                }
                            }
                            else
                            {
                                //上级分类已删除时, 本分类按一级分类的地址
                                DataRow[] parentRow = ds.Tables[0].Select("id=" + row["ParentID"].ToString());
                                // A child row with a parent gets "/parent Contents/own Contents/",
                                // for example parent "pump" and child "gear" give "/pump/gear/".
                                // Only the direct parent is used, so deeper levels still get two
                                // segments. When the parent row is missing, the child's address is
                                // "/Contents/" like a top-level row.
                                row["arcurl"] = parentRow.Length == 0 ? "/" + row["Contents"] + "/" : "/" + parentRow[0]["Contents"] + "/" + row["Contents"] + "/";
                            }
                        }
                        #endregion
                        _ProductType = ds.Tables[0];
                    }
                }
                return _ProductType;
            }
            set
            {
                _ProductType = value;
            }
        }
        /// <summary>
        /// 产品表
        /// </summary>
        private static DataTable _Products = null;
        /// <summary>
        /// Returns the product table with a composed image path and an arcurl per row. It reloads
        /// on first use or when CacheUpdate.ProductsUpdate is set. On clients other than Access it
        /// reads ProductType, which may reload that table first.
        /// </summary>
        internal static DataTable Products
        {
            get
            {
                if (_Products == null || CacheUpdate.ProductsUpdate)
                {
                    CacheUpdate.ProductsUpdate = false;

                    // The image server base comes from the cmsimgshow appSetting, with a built-in
                    // default when the setting is absent.
                    string imgServer = ConfigurationManager.AppSettings["cmsimgshow"] == null ? "http://cmsimgshow.example/" : ConfigurationManager.AppSettings["cmsimgshow"];
                    DataSet ds1 = (DataSet)CFactory.CGetData(@"<Company needitem=""CID,Url"" />");//获取CID
                    string cid = "";
                    string companyurl = "";
                    // When the Company query returns no row, cid and companyurl stay empty and the
                    // path expression below still runs with blanks.
                    if (ds1 != null && ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                    {
                        cid = ds1.Tables[0].Rows[0]["CID"].ToString();
                        companyurl = ds1.Tables[0].Rows[0]["Url"].ToString();
                    }


                    // path is built as imgServer + cid + "/" + path + "?path=" + companyurl +
                    // "/uploads/cp/" + path. For example, base "S/", cid "7", url "C" and path
                    // "a.jpg" give "S/7/a.jpg?path=C/uploads/cp/a.jpg". Rows are ordered by px
                    // descending.
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<Products needitem=""ID, ProductName, Code, TypeID1, TypeID2, Spec, Price, pp, Remark, yyfw, IndexTj, TypeTj, Contents, BeginTime,'" + imgServer + cid + "/'+path+'?path=" + companyurl + @"/uploads/cp/'+path as path, FilePath, IsDel, xg, px, indextjpx, typetjpx,'' as arcurl"" orderby=""px desc"" IsDel=""0""/>"))
                    {

                        bool IsAccess = CEntityBase.DbClientType == DbClientType.Access;//判断是access还是sqlserver数据库
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            if (IsAccess)
                            {
                                // On Access, an empty Contents or the literal text "null" gives
                                // "/supply/{id}.html", for example id 15 gives "/supply/15.html".
                                // In that case "{id}.html" is posted back as Contents, so later
                                // loads take the other branch with the same address.
                                if (!string.IsNullOrEmpty(row["Contents"].ToString()))
                                {
                                    if (row["Contents"].ToString() == "null")
                                    {
                                        row["arcurl"] = "/supply/" + row["id"] + ".html";
                                        CFactory.CPostData("<Products ID=\"" + row["ID"].ToString() + "\" Contents=\"" + row["id"] + ".html" + "\" OperateType=\"2\"/>");

                                    }
                                    else
                                    {
                                        // Here Contents already holds a file name and is appended
                                        // to "/supply/" unchanged.
                                        row["arcurl"] = "/supply/" + row["Contents"];
                                    }
                                }
                                else
                                {
                                    row["arcurl"] = "/supply/" + row["id"] + ".html";
                                    CFactory.CPostData("<Products ID=\"" + row["ID"].ToString() + "\" Contents=\"" + row["id"] + ".html" + "\" OperateType=\"2\"/>");

                                }

                            }
                            else
                            {
                                // typeid2 0 means the product sits directly under category
                                // typeid1; otherwise it belongs to subcategory typeid2. int.Parse
                                // throws on an empty or non-numeric value.
                                if (int.Parse(row["typeid2"].ToString()) == 0)
                                {
                                    DataRow[] parentRow = ProductType.Select("id=" + row["typeid1"].ToString());
                                    // When the category is found, the address is the category's
                                    // arcurl plus Contents and "/", for example "/pump/" and "p1"
                                    // give "/pump/p1/". When it is missing, PageMaker.SupplyLink
                                    // decides the address.
                                    row["arcurl"] = parentRow.Length == 0 ? PageMaker.SupplyLink(row) : parentRow[0]["arcurl"].ToString() + row["Contents"] + "/";
                                }
                                else
                                {
                                    DataRow[] parentRow = ProductType.Select("id=" + row["typeid2"].ToString());
                                    // Same rule using the subcategory, for example "/pump/gear/"
                                    // and "p1" give "/pump/gear/p1/".
                                    row["arcurl"] = parentRow.Length == 0 ? PageMaker.SupplyLink(row) : parentRow[0]["arcurl"].ToString() + row["Contents"] + "/";
                                }
                            }
                        }
                        _Products = ds.Tables[0];
                    }
                }
                return _Products;
            }
            set
            {
                _Products = value;
            }
        }
        /// <summary>
        /// 商家参数表
        /// </summary>
        private static DataTable _Company = null;
        /// <summary>
        /// Returns a one-row company table with the Info record's extra columns merged in, plus
        /// derived linksex and logopath values. It reloads on first use or when
        /// CacheUpdate.CompanyUpdate is set.
        /// </summary>
        internal static DataTable Company
        {
            get
            {
                if (_Company == null || CacheUpdate.CompanyUpdate)
                {
                    CacheUpdate.CompanyUpdate = false;
                    // The common descriptor runs two queries into one DataSet: Tables[0] holds the
                    // company with renamed aliases, and Tables[1] holds Info. Both must return at
                    // least one row, or the Rows[0] accesses below throw.
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<common><Company needitem=""*,css as css_color,url as companyurl,company_gk as company_indexinfo,qq as qqid,rname as linkpeople,zw as linkpost,fax as companyfax,address as companyaddress,email as companyemail,default_name as company_home,info as webinfo,zip as companyzip,'' as linksex"" /><Info needitem=""*,begintime as starttime,beianhao as recordid"" /></common>"))
                    {
                        foreach (DataColumn column in ds.Tables[1].Columns)
                        {
                            // When a column name exists in both tables, the company value is kept
                            // and the Info value is ignored.
                            if (ds.Tables[0].Columns.Contains(column.ColumnName))
                            {

                            }
                            else
                            {
                                ds.Tables[0].Columns.Add(column.ColumnName, column.DataType);
                                // Only the first row of each table is merged, so any further rows
                                // are left as they are.
                                ds.Tables[0].Rows[0][column.ColumnName] = ds.Tables[1].Rows[0][column.ColumnName];
                            }
                        }
                        // An empty sex gives an empty linksex. Sex 1 gives the first title and any
                        // other number the second, while a non-numeric value makes int.Parse
                        // throw.
                        ds.Tables[0].Rows[0]["linksex"] = ds.Tables[0].Rows[0]["sex"].ToString().Equals("") ? "" : int.Parse(ds.Tables[0].Rows[0]["sex"].ToString()) == 1 ? "先生" : "女士";
                        // An empty logopath falls back to "/img/logo_bg.gif"; otherwise the file
                        // name is prefixed with "/uploads/logo/".
                        ds.Tables[0].Rows[0]["logopath"] = ds.Tables[0].Rows[0]["logopath"].ToString().Equals("") ? "/img/logo_bg.gif" : "/uploads/logo/" + ds.Tables[0].Rows[0]["logopath"].ToString();
                        _Company = ds.Tables[0];
                    }
                }
                return _Company;
            }
            set
            {
                _Company = value;
            }
        }

        /// <summary>
        /// 关键字池
        /// </summary>
        private static DataTable _KeyInfo = null;
        /// <summary>
        /// Returns a keyword pool of keyname and arcurl pairs. It is built once from the three
        /// company keywords, every product category and every product. No CacheUpdate flag resets
        /// it, so it is rebuilt only after the setter assigns null.
        /// </summary>
        internal static DataTable KeyInfo
        {
            get
            {
                if (_KeyInfo == null)
                {
                    _KeyInfo = new DataTable("KeyInfo");
                    _KeyInfo.Columns.Add("keyname");
                    _KeyInfo.Columns.Add("arcurl");

                    // The row created from _KeyInfo is replaced straight away. The three keyword
                    // rows are staged in tempTable and copied in with ImportRow, so _KeyInfo holds
                    // copies of them.
                    DataRow newRow = _KeyInfo.NewRow();
                    DataTable tempTable = new DataTable();
                    tempTable.Columns.Add("keyname");
                    tempTable.Columns.Add("arcurl");
                    newRow = tempTable.NewRow();
                    // keyname1 to keyname3 must exist as columns in Company, and each of them
                    // links to the site root "/".
                    newRow["keyname"] = Company.Rows[0]["keyname1"];
                    newRow["arcurl"] = "/";
                    tempTable.Rows.Add(newRow);

                    newRow = tempTable.NewRow();
                    newRow["keyname"] = Company.Rows[0]["keyname2"];
                    newRow["arcurl"] = "/";
                    tempTable.Rows.Add(newRow);

                    newRow = tempTable.NewRow();
                    newRow["keyname"] = Company.Rows[0]["keyname3"];
                    newRow["arcurl"] = "/";
                    tempTable.Rows.Add(newRow);
                    foreach (DataRow row in tempTable.Rows) _KeyInfo.ImportRow(row);
                    // Each category adds its typename with the arcurl computed by ProductType.
                    foreach (DataRow row in ProductType.Rows)
                    {
                        newRow = _KeyInfo.NewRow();
                        newRow["keyname"] = row["typename"];
                        newRow["arcurl"] = row["arcurl"];
                        _KeyInfo.Rows.Add(newRow);
                    }
                    // Any exception while loading or reading Products is swallowed. The pool then
                    // keeps the company and category rows plus any product rows added before the
                    // failure.
                    try
                    {
                        foreach (DataRow row in Products.Rows)
                        {
                            newRow = _KeyInfo.NewRow();
                            newRow["keyname"] = row["productname"];
                            newRow["arcurl"] = row["arcurl"];
                            _KeyInfo.Rows.Add(newRow);
                        }
                    }
                    catch (Exception) { }
                }
                return _KeyInfo;
            }
            set
            {
                _KeyInfo = value;
            }
        }

        /// <summary>
        /// gg_list
        /// </summary>
        private static DataTable _Gg_list = null;
        /// <summary>
        /// Returns the gg_list rows with IsDel 0. The table is loaded once and reloaded only after
        /// the setter assigns null.
        /// </summary>
        internal static DataTable Gg_list
        {
            get
            {
                if (_Gg_list == null)
                {
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<gg_list IsDel=""0"" />"))
                    {
                        _Gg_list = ds.Tables[0];
                    }
                }
                return _Gg_list;
            }
            set
            {
                _Gg_list = value;
            }
        }

        /// <summary>
        /// gs_gkgg
        /// </summary>
        private static DataTable _Gs_gkgg = null;
        /// <summary>
        /// Returns the gs_gkgg rows with IsDel 0. The table is loaded once and reloaded only after
        /// the setter assigns null.
        /// </summary>
        internal static DataTable Gs_gkgg
        {
            get
            {
                if (_Gs_gkgg == null)
                {
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<gs_gkgg IsDel=""0"" />"))
                    {
                        _Gs_gkgg = ds.Tables[0];
                    }
                }
                return _Gs_gkgg;
            }
            set
            {
                _Gs_gkgg = value;
            }
        }

        /// <summary>
        /// 商家企业相关Map表
        /// </summary>
        private static DataTable _Company_Map = null;
        /// <summary>
        /// Returns the CompanyMap rows with IsDel 0. The table is loaded once and reloaded only
        /// after the setter assigns null.
        /// </summary>
        internal static DataTable Company_Map
        {
            get
            {
                if (_Company_Map == null)
                {
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<CompanyMap IsDel=""0"" />"))
                    {
                        _Company_Map = ds.Tables[0];
                    }
                }
                return _Company_Map;
            }
            set
            {
                _Company_Map = value;
            }
        }
        /// <summary>
        /// 产品词库
        /// </summary>
        private static DataTable _ProLtWords = null;
        /// <summary>
        /// Runs the query on every read with no caching. The field only keeps the most recent
        /// result, and anything assigned through the setter is overwritten on the next read.
        /// </summary>
        internal static DataTable ProLtWords
        {
            get
            {
                _ProLtWords = DBHandlerFactory.CreateDBHander("nestcmsseo").ExecuteDataTable(" select * from ProLtWords where IsDele=0 ", true);
                return _ProLtWords;
            }
            set
            {
                _ProLtWords = value;
            }
        }
        /// <summary>
        /// 产品分类词库
        /// </summary>
        private static DataTable _ProTypeLtWords = null;
        /// <summary>
        /// Like ProLtWords, it queries ProTypeLtWords rows with IsDele 0 on every read, so the
        /// setter's value does not survive a read.
        /// </summary>
        internal static DataTable ProTypeLtWords
        {
            get
            {
                _ProTypeLtWords = DBHandlerFactory.CreateDBHander("nestcmsseo").ExecuteDataTable(" select * from ProTypeLtWords where IsDele=0 ", true);
                return _ProTypeLtWords;
            }
            set
            {
                _ProTypeLtWords = value;
            }
        }
        /// <summary>
        /// 新闻词库
        /// </summary>
        private static DataTable _NewsKey = null;
        /// <summary>
        /// Like ProLtWords, it queries NewsKey rows with IsDele 0 on every read, so the setter's
        /// value does not survive a read.
        /// </summary>
        internal static DataTable NewsKey
        {
            get
            {
                _NewsKey = DBHandlerFactory.CreateDBHander("nestcmsseo").ExecuteDataTable(" select * from NewsKey where IsDele=0 ", true);
                return _NewsKey;
            }
            set
            {
                _NewsKey = value;
            }
        }

        #region 用于生成aspx格式地址的产品表，做临时用处

        /// <summary>
        /// 产品表
        /// </summary>
        private static DataTable _ProductsAspx = null;
        /// <summary>
        /// Returns a product table built with the same query and image path as Products, but with
        /// aspx addresses. It is loaded once with no CacheUpdate flag, and nothing is posted back.
        /// </summary>
        internal static DataTable ProductsAspx
        {
            get
            {
                if (_ProductsAspx == null)
                {
                    string imgServer = ConfigurationManager.AppSettings["cmsimgshow"] == null ? "http://cmsimgshow.example/" : ConfigurationManager.AppSettings["cmsimgshow"];
                    DataSet ds1 = (DataSet)CFactory.CGetData(@"<Company needitem=""CID,Url"" />");//获取CID
                    string cid = "";
                    string companyurl = "";
                    if (ds1 != null && ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                    {
                        cid = ds1.Tables[0].Rows[0]["CID"].ToString();
                        companyurl = ds1.Tables[0].Rows[0]["Url"].ToString();
                    }

                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<Products needitem=""ID, ProductName, Code, TypeID1, TypeID2, Spec, Price, pp, Remark, yyfw, IndexTj, TypeTj, Contents, BeginTime,'" + imgServer + cid + "/'+path+'?path=" + companyurl + @"/uploads/cp/'+path as path, FilePath, IsDel, xg, px, indextjpx, typetjpx,'' as arcurl"" orderby=""px desc"" IsDel=""0""/>"))
                    {

                        bool IsAccess = CEntityBase.DbClientType == DbClientType.Access;
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            if (IsAccess)
                            {
                                // On Access every product gets "/supply/{id}.html" whatever its
                                // Contents holds.
                                row["arcurl"] = "/supply/" + row["id"] + ".html";
                            }
                            else
                            {
                                if (int.Parse(row["typeid2"].ToString()) == 0)
                                {
                                    DataRow[] parentRow = ProductType.Select("id=" + row["typeid1"].ToString());
                                    // A found category gives its arcurl plus Contents and
                                    // "/city_index.aspx", for example "/pump/" and "p1" give
                                    // "/pump/p1/city_index.aspx". A missing category defers to
                                    // PageMaker.SupplyLink.
                                    row["arcurl"] = parentRow.Length == 0 ? PageMaker.SupplyLink(row) : parentRow[0]["arcurl"].ToString() + row["Contents"] + "/city_index.aspx";
                                }
                                else
                                {
                                    DataRow[] parentRow = ProductType.Select("id=" + row["typeid2"].ToString());
                                    row["arcurl"] = parentRow.Length == 0 ? PageMaker.SupplyLink(row) : parentRow[0]["arcurl"].ToString() + row["Contents"] + "/city_index.aspx";
                                }
                            }
                        }
                        _ProductsAspx = ds.Tables[0];
                    }
                }
                return _ProductsAspx;
            }
            set
            {
                _ProductsAspx = value;
            }
        }



        #endregion


        #region 商品数据

        /// <summary>
        /// NInventory
        /// </summary>
        private static DataTable _NInventory = null;
        /// <summary>
        /// Returns the whole NInventory table, loaded once. When CGetData returns no DataSet the
        /// field stays null, so the next read queries again.
        /// </summary>
        internal static DataTable NInventory
        {
            get
            {
                if (_NInventory == null)
                {
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<NInventory needitem=""*"" />"))
                    {
                        if (ds != null)
                            _NInventory = ds.Tables[0];
                        else
                            _NInventory = null;
                    }
                }
                return _NInventory;
            }
            set
            {
                _NInventory = value;
            }
        }


        /// <summary>
        /// NPriceRange
        /// </summary>
        private static DataTable _NPriceRange = null;
        /// <summary>
        /// Returns the whole NPriceRange table, loaded once and reloaded only after the setter
        /// assigns null.
        /// </summary>
        internal static DataTable NPriceRange
        {
            get
            {
                if (_NPriceRange == null)
                {
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<NPriceRange needitem=""*"" />"))
                    {
                        _NPriceRange = ds.Tables[0];
                    }
                }
                return _NPriceRange;
            }
            set
            {
                _NPriceRange = value;
            }
        }

        /// <summary>
        /// NSku
        /// </summary>
        private static DataTable _NSku = null;
        /// <summary>
        /// Returns the whole NSku table, loaded once and reloaded only after the setter assigns
        /// null.
        /// </summary>
        internal static DataTable NSku
        {
            get
            {
                if (_NSku == null)
                {
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<NSku needitem=""*"" />"))
                    {
                        _NSku = ds.Tables[0];
                    }
                }
                return _NSku;
            }
            set
            {
                _NSku = value;
            }
        }

        /// <summary>
        /// NSkuChild
        /// </summary>
        private static DataTable _NSkuChild = null;
        /// <summary>
        /// Returns the whole NSkuChild table, loaded once and reloaded only after the setter
        /// assigns null.
        /// </summary>
        internal static DataTable NSkuChild
        {
            get
            {
                if (_NSkuChild == null)
                {
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<NSkuChild needitem=""*"" />"))
                    {
                        _NSkuChild = ds.Tables[0];
                    }
                }
                return _NSkuChild;
            }
            set
            {
                _NSkuChild = value;
            }
        }

        /// <summary>
        /// NImage
        /// </summary>
        private static DataTable _NImage = null;
        /// <summary>
        /// Returns the whole NImage table, loaded once and reloaded only after the setter assigns
        /// null.
        /// </summary>
        internal static DataTable NImage
        {
            get
            {
                if (_NImage == null)
                {
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<NImage needitem=""*"" />"))
                    {
                        _NImage = ds.Tables[0];
                    }
                }
                return _NImage;
            }
            set
            {
                _NImage = value;
            }
        }

        /// <summary>
        /// NProductFeature
        /// </summary>
        private static DataTable _NProductFeature = null;
        /// <summary>
        /// Returns the whole NProductFeature table, loaded once and reloaded only after the setter
        /// assigns null.
        /// </summary>
        internal static DataTable NProductFeature
        {
            get
            {
                if (_NProductFeature == null)
                {
                    using (DataSet ds = (DataSet)CFactory.CGetData(@"<NProductFeature needitem=""*"" />"))
                    {
                        _NProductFeature = ds.Tables[0];
                    }
                }
                return _NProductFeature;
            }
            set
            {
                _NProductFeature = value;
            }
        }


        #endregion
        #endregion
    }
}
