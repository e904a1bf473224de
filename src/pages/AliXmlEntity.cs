/*
 * Loads the marketplace app key, secret and two OAuth-style tokens with their expiry times from an
 * XML file, and uses them to push local product rows to the 1688 open API. The constructor reads
 * the six values once. SyncData refreshes the access token when it has expired, uploads each
 * product's main image and the images in its description into a photo album, and then creates or
 * edits the offer. CheckToken and SaveTokenByCode drive the authorization round trip, whose
 * callback is the product list page. A static category list is shared by all requests and is
 * filled from the database or the remote category API under a lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Web;
using BusinessRules;
using LitJson;
using System.Xml;
namespace nest.admin.pages
{
    public class AliXmlEntity
    {
        /// <summary>
        /// This field initializer runs before the constructor body and resolves the path through
        /// HttpContext.Current, so an instance can only be built while a web request is being
        /// handled.
        /// </summary>
        private string xmlpath = System.Web.HttpContext.Current.Server.MapPath("/pages/AliAuthorization.xml");
        /// <summary>
        /// Each value is read as the inner text of a child of the root "aliplant" element; if a
        /// child is missing, SelectSingleNode returns null and InnerText throws. The properties are
        /// a snapshot: later writes through SaveAppkey or SaveToken change the file but not this
        /// instance.
        /// </summary>
        public AliXmlEntity()
        {
            XmlDocument XD = new XmlDocument();
            XD.Load(xmlpath);
            XmlNode CustomNode = XD.SelectSingleNode("aliplant"); //父节点          
            AppKey = CustomNode.SelectSingleNode("appkey").InnerText;
            SecretKey = CustomNode.SelectSingleNode("secretkey").InnerText;
            AccessToken = CustomNode.SelectSingleNode("accesstoken").InnerText;
            AtEndTime = CustomNode.SelectSingleNode("atendtime").InnerText;
            RefreshToken = CustomNode.SelectSingleNode("refreshtoken").InnerText;
            RtEndTime = CustomNode.SelectSingleNode("rtendtime").InnerText;
        }

        public string AppKey { get; set; }
        public string SecretKey { get; set; }
        public string AccessToken { get; set; }
        /// <summary>
        /// AtEndTime and RtEndTime hold DateTime.ToString() text and are parsed back with
        /// Convert.ToDateTime, so both steps use the current culture's date format.
        /// </summary>
        public string AtEndTime { get; set; }
        public string RefreshToken { get; set; }
        public string RtEndTime { get; set; }


        /// <summary>
        /// Reloads the file rather than writing out the cached properties, so only the four touched
        /// nodes change. The result is a one-element JSON array string with a "state" flag.
        /// </summary>
        public string SaveAppkey(string appkey, string appsecret)
        {
            try
            {
                XmlDocument XD = new XmlDocument();
                XD.Load(xmlpath);
                XmlNode CustomNode = XD.SelectSingleNode("aliplant"); //父节点
                XmlNode nodeappkey = CustomNode.SelectSingleNode("appkey"); //需要修改的子节点
                nodeappkey.InnerText = appkey;
                XmlNode nodesecretkey = CustomNode.SelectSingleNode("secretkey"); //需要修改的子节点
                nodesecretkey.InnerText = appsecret;
                XmlNode nodeatendtime = CustomNode.SelectSingleNode("atendtime"); //需要修改的子节点
                // Setting both expiry times to now makes them count as expired immediately:
                // CheckToken then reports "notoken", and SyncData tries a refresh before it does
                // any work.
                nodeatendtime.InnerText = DateTime.Now.ToString();
                XmlNode nodertendtime = CustomNode.SelectSingleNode("rtendtime"); //需要修改的子节点
                nodertendtime.InnerText = DateTime.Now.ToString();
                XD.Save(xmlpath);
                return "[{\"state\":\"true\",\"msg\":\"\"}]";
            }
            catch (Exception Ex)
            {
                return "[{\"state\":\"false\",\"msg\":\"" + Ex.Message + "\"}]";
            }
        }

        /// <summary>
        /// Only the refresh token's expiry decides the state; the access token is not checked here.
        /// When authorization is needed, Ids is forwarded with the product-list callback URL so the
        /// caller can resume after sign-in.
        /// </summary>
        public string CheckToken(string Ids, string host)
        {
            string url = "";
            string state = string.Empty;

            // The comparison uses <=, so an expiry exactly equal to the current time already
            // counts as expired.
            if (Convert.ToDateTime(RtEndTime) <= DateTime.Now)//refreshtoken过期，需要重新获取
            {
                state = "notoken";
            }
            else
            {
                state = "havetoken";
            }

            if (state == "notoken")
            {
                url = DataSyncAliHelper.GetAuthorizePageUrl(AppKey, SecretKey, "http://" + host + "/pages/Products/Products_list.aspx", Ids);
            }
            return "[{\"state\":\"" + state + "\",\"url\":\"" + url + "\"}]";
        }

        /// <summary>
        /// Builds the callback URL the same way as CheckToken and exchanges the code for tokens.
        /// The JSON reply is turned into a DataTable, and only its first row is read.
        /// </summary>
        public string SaveTokenByCode(string code, string host)
        {
            string json = DataSyncAliHelper.GetTokenByCode(code, AppKey, SecretKey, "http://" + host + "/pages/Products/Products_list.aspx");
            string state = string.Empty;
            if (!string.IsNullOrEmpty(json))
            {
                DataTable dt = JsonDataTable.JsonToDataTable(json);
                if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["access_token"] != null && dt.Rows[0]["refresh_token"] != null)
                {
                    //refreshtoken过期时间：3个月
                    SaveToken(dt.Rows[0]["access_token"].ToString(), dt.Rows[0]["refresh_token"].ToString());//保存到xml
                    // SaveToken has already written the new tokens to the file, but this
                    // instance's properties still hold the old values.
                    state = "[{\"state\":\"true\"}]";
                }
                else { state = "[{\"state\":\"false\",\"msg\":\"令牌获取失败\"}]"; }
            }
            else { state = "[{\"state\":\"false\",\"msg\":\"令牌获取失败\"}]"; }
            return state;

        }

        /// <summary>
        /// Runs in three stages: it makes sure a usable access token exists, then handles each
        /// product row, then reports the result. Any response containing the unauthorized marker
        /// text makes the method return a "notoken" state with a fresh authorization URL. Products
        /// handled before that point stay published. Other exceptions become a "false" state
        /// carrying the exception message.
        /// </summary>
        public string SyncData(string ids, string host, string categoryId)
        {
            if (BusinessEntitys.CEntityBase.DbClientType == CommonLibrary.DbClientType.Access) //Products.AliOfferId 列只在 Access 库里要补
                AccessHelp.checkField();
            string msg = string.Empty;
            try
            {
                //调用阿里巴巴产品发布接口
                string ReturnUrl = "http://" + host + "/pages/Products/Products_list.aspx";
                // With an empty AppKey, nothing can be signed, so the else branch at the end sends
                // the caller to authorize.
                if (!string.IsNullOrEmpty(AppKey))
                {
                    //先判断是否需要刷新令牌
                    string token = AccessToken;
                    // When the access token has expired, the stored refresh token is used to get a
                    // new one. If the reply is empty or has no usable row, the method asks for
                    // full re-authorization.
                    if (Convert.ToDateTime(AtEndTime) <= DateTime.Now)
                    {
                        //需要刷新accesstoken
                        string jsonstr = DataSyncAliHelper.GetAccessTokenByRefreshToken(RefreshToken, AppKey, SecretKey, ReturnUrl);
                        if (!string.IsNullOrEmpty(jsonstr))
                        {
                            DataTable dt = JsonDataTable.JsonToDataTable(jsonstr);
                            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["access_token"] != null)
                            {
                                token = dt.Rows[0]["access_token"].ToString();
                                // Passing an empty refresh token makes SaveToken update only the
                                // access token and its expiry, so the stored refresh token and its
                                // expiry date are kept.
                                SaveToken(dt.Rows[0]["access_token"].ToString(), "");
                            }
                            else
                            {
                                string url = DataSyncAliHelper.GetAuthorizePageUrl(AppKey, SecretKey, ReturnUrl, ids);
                                return "[{\"state\":\"notoken\",\"url\":\"" + url + "\"}]";
                            }
                        }
                        else
                        {
                            string url = DataSyncAliHelper.GetAuthorizePageUrl(AppKey, SecretKey, ReturnUrl, ids);
                            return "[{\"state\":\"notoken\",\"url\":\"" + url + "\"}]";
                        }
                    }
                    //获取要发布的产品数据
                    using (DataSet ds = (DataSet)CFactory.CGetData ("<Products ids=\"" + (ids.Replace("|", ",").TrimEnd(',')) + "\"/>"))
                    {
                        if (ds != null)
                        {
                            DataTable dtProduct = ds.Tables[0];
                            foreach (DataRow drProduct in dtProduct.Rows)
                            {
                                //先上传图片到相册，之后用图文链接
                                string strimgurl = "[";
                                string imgstr = drProduct["Path"].ToString();

                                // The album list is fetched again for every product row, so a new
                                // album created for one product can be picked for the next.
                                string glback = DataSyncAliHelper.GetPhotoAlbum(AppKey, SecretKey, token);
                                if (glback.Contains("未经授权"))
                                {
                                    string url = DataSyncAliHelper.GetAuthorizePageUrl(AppKey, SecretKey, ReturnUrl, ids);
                                    return "[{\"state\":\"notoken\",\"url\":\"" + url + "\"}]";
                                }
                                GetAlbumResult GAresult = JsonDeserialize<GetAlbumResult>(glback);
                                // Remark is stored in escaped form and is unescaped here; this
                                // text is later sent as the offer detail.
                                string productDetail = Microsoft.JScript.GlobalObject.unescape(drProduct["Remark"].ToString());
                                // When the album query reports failure, the whole image stage is
                                // skipped. The product is still published, with an empty image
                                // list and its original detail text.
                                if (GAresult.result.success)
                                {
                                    string albumid = string.Empty;
                                    foreach (ToReturnGAlbum toreturn in GAresult.result.toReturn)
                                    {
                                        // Picks the first album whose current count plus the total
                                        // number of product rows stays within 500. For example, an
                                        // album holding 480 images is skipped when 25 products are
                                        // being synced (480 + 25 = 505).
                                        if ((toreturn.imageCount+dtProduct.Rows.Count) <= 500)
                                        {
                                            albumid = toreturn.id.ToString();
                                            break;
                                        }
                                    }
                                    // A new album is created only when no existing album passes
                                    // the capacity test. Its name includes a timestamp down to the
                                    // second.
                                    if (string.IsNullOrEmpty(albumid))
                                    {
                                        //创建相册
                                        string aname = "相册" + DateTime.Now.ToString("yyyyMMddHHmmss");
                                        string cback = DataSyncAliHelper.CreatePhotoAlbum(aname, AppKey, SecretKey, token);
                                        if (cback.Contains("未经授权"))
                                        {
                                            string url = DataSyncAliHelper.GetAuthorizePageUrl(AppKey, SecretKey, ReturnUrl, ids);
                                            return "[{\"state\":\"notoken\",\"url\":\"" + url + "\"}]";
                                        }
                                        CreateAlbumResult CAresult = JsonDeserialize<CreateAlbumResult>(cback);
                                        if (CAresult.result.success)
                                        {
                                            albumid = CAresult.result.toReturn[0].albumId.ToString();
                                        }
                                    }
                                    // Without an album, nothing can be uploaded, so the whole sync
                                    // stops here with a failure message.
                                    if (string.IsNullOrEmpty(albumid))
                                    {
                                        return "[{\"state\":\"false\",\"msg\":\"您的相册数量已达上限或有异常，请登录阿里平台查看\"}]";
                                    }
                                    string imgurl = imgstr;
                                    //本地完整路径
                                    imgurl = "{0}/uploads/cp/{1}".FormatMe(host, imgurl);
                                    imgurl = imgurl.Contains("http") ? imgurl : "http://" + imgurl;
                                    byte[] imgData = DataSyncAliHelper.GetProductImgBytes(imgurl);
                                    if (imgData != null)
                                    {
                                        // Photo names use a timestamp down to the millisecond, so
                                        // two uploads within the same millisecond get the same
                                        // name.
                                        string photoname = "img" + DateTime.Now.ToString("MMddHHmmssfff");
                                        string ufile = DataSyncAliHelper.UploadProductImg(albumid, photoname, imgData, AppKey, SecretKey, token);
                                        if (ufile.Contains("未经授权"))
                                        {
                                            string url_ = DataSyncAliHelper.GetAuthorizePageUrl(AppKey, SecretKey, ReturnUrl, ids);
                                            return "[{\"state\":\"notoken\",\"url\":\"" + url_ + "\"}]";
                                        }
                                        UpProImgResult UPresult = JsonDeserialize<UpProImgResult>(ufile);
                                        if (UPresult.result.success)
                                        {
                                            imgurl = "http://img.china.alibaba.com/" + UPresult.result.toReturn[0].url;
                                            if (strimgurl == "[")
                                            { strimgurl = strimgurl + "\"" + imgurl  + "\""; }
                                            else
                                            { strimgurl = strimgurl + ",\"" + imgurl  + "\""; }
                                        }
                                    }
                                    //匹配详情中的图片并当做产品图片上传
                                    Regex r = new Regex("(?<=src=\").*?(?=\")");
                                    MatchCollection matches = r.Matches(productDetail);
                                    foreach (Match m in matches)
                                    {
                                        string imgpath = m.Value; 
                                        //本地完整路径
                                        if (!m.Value.Contains("http"))
                                        {
                                            imgpath = "http://" + host + m.Value;
                                        }
                                        byte[] ImgData = DataSyncAliHelper.GetProductImgBytes(imgpath);
                                        if (ImgData != null)
                                        {
                                            string photoname = "img" + DateTime.Now.ToString("MMddHHmmssfff");
                                            string ufile = DataSyncAliHelper.UploadProductImg(albumid, photoname, ImgData, AppKey, SecretKey, token);
                                            if (ufile.Contains("未经授权"))
                                            {
                                                string url = DataSyncAliHelper.GetAuthorizePageUrl(AppKey, SecretKey, ReturnUrl, ids);
                                                return "[{\"state\":\"notoken\",\"url\":\"" + url + "\"}]";
                                            }
                                            UpProImgResult UPresult = JsonDeserialize<UpProImgResult>(ufile);
                                            if (UPresult.result.success)
                                            {
                                                // Replace swaps every occurrence of this path in the
                                                // detail. If the same path appears again later, it
                                                // is uploaded again, but the second Replace finds
                                                // nothing left to change.
                                                productDetail = productDetail.Replace(m.Value, "http://img.china.alibaba.com/" + UPresult.result.toReturn[0].url);
                                            }
                                        }
                                    }
                                }

                                strimgurl += "]";

                                string jsonStr = "{\"bizType\":1,\"supportOnlineTrade\":true,\"pictureAuthOffer\":false,\"priceAuthOffer\":false,\"mixWholeSale\":false,\"categoryID\":" + Convert.ToInt64(categoryId) + ",\"offerDetail\":\"" + ToUnicode(productDetail) + "\",\"subject\":\"" + ToUnicode(drProduct["ProductName"].ToString()) + "\",\"imageUriList\":" + strimgurl + ",\"price\":\"" + drProduct["Price"] + "\",\"skuTradeSupport\":false,\"priceRanges\":\"10:" + drProduct["Price"] + "\"";
                                int actiontype = 1;//创建产品
                                // A product that already has an offer id is edited only if the
                                // remote check says it is editable; otherwise actiontype stays 1
                                // and a new offer is created. The result's first toReturn entry is
                                // assumed to exist.
                                if (drProduct["AliOfferId"] != null && !string.IsNullOrEmpty(drProduct["AliOfferId"].ToString()))
                                {
                                    string cheark = DataSyncAliHelper.CheckProductByOfferId(drProduct["AliOfferId"].ToString(), AppKey, SecretKey, token);
                                    CheckProResult CPresult = JsonDeserialize<CheckProResult>(cheark);
                                    if (CPresult.result.toReturn[0].isEditable)
                                    {
                                        actiontype = 2;
                                        jsonStr = jsonStr + ",\"offerId\":" + drProduct["AliOfferId"].ToString() + "";
                                    }
                                }
                                // The closing brace is added last so that the optional offerId
                                // field can be placed inside the object first.
                                jsonStr = jsonStr + "}";
                                //上传图片是把产品图片和详细里的图片都上传了的，所以同时起到了分析并上传详细图片的目的，不需要把两者再分开了
                                //发布链接
                                jsonStr = DataSyncAliHelper.PublishProduct(jsonStr, AppKey, SecretKey, token, actiontype);
                                if (jsonStr.Contains("未经授权"))
                                {
                                    string url = DataSyncAliHelper.GetAuthorizePageUrl(AppKey, SecretKey, ReturnUrl, ids);
                                    return "[{\"state\":\"notoken\",\"url\":\"" + url + "\"}]";
                                }
                                // A failed publish does not stop the loop. Its messages and the
                                // product name are added to msg, and the next row is processed.
                                PubProResult PBresult = JsonDeserialize<PubProResult>(jsonStr);
                                if (PBresult != null)
                                {
                                    if (!PBresult.result.success)
                                    {
                                        msg += "错误信息：";
                                        foreach (string e in PBresult.message) { msg += e; }
                                        if (msg.Contains("\"")) { msg = msg.Replace("\"", "\\\""); }
                                        msg = msg + " 出错产品：" + drProduct["ProductName"] + "；";
                                    }
                                    else
                                    {
                                        //把ali_offerid存回数据库
                                        if (actiontype == 1)
                                        {
                                            // Only newly created offers write the returned id back
                                            // to the product row; edits reuse the id they already
                                            // have.
                                            string strSetUp = "<Products OperateType=\"2\" AliOfferId=\"" + PBresult.result.toReturn[0] + "\" ID=\"" + drProduct["ID"] + "\"/>";
                                            //保存数据
                                            CFactory.CPostData(strSetUp);
                                        }
                                    }
                                }
                                else
                                {
                                    msg = msg + "错误信息：发布产品返回值为空 出错产品：" + drProduct["ProductName"] + ";";
                                }
                            }
                        }
                    }
                    // The overall state is "true" only when no product added an error to msg.
                    if (string.IsNullOrEmpty(msg))
                    {
                        return "[{\"state\":\"true\"}]";
                    }
                    else { return "[{\"state\":\"false\",\"msg\":\"" + msg + "\"}]"; }
                }
                else
                {
                    string url = DataSyncAliHelper.GetAuthorizePageUrl(AppKey, SecretKey, ReturnUrl, ids);
                    return "[{\"state\":\"notoken\",\"url\":\"" + url + "\"}]";
                }
            }
            catch (Exception e)
            {
                return "[{\"state\":\"false\",\"msg\":\"" + e.Message + "\"}]";
            }

        }

        /// <summary>
        /// Reloads the file and writes the access token with an expiry 8 hours from now. The
        /// refresh token and its 3-month expiry are overwritten only when a non-empty refresh token
        /// is given.
        /// </summary>
        private void SaveToken(string accesstoken, string refreshtoken)
        {
            XmlDocument XD = new XmlDocument();
            XD.Load(xmlpath);
            XmlNode CustomNode = XD.SelectSingleNode("aliplant"); //父节点
            XmlNode nodeaccesstoken = CustomNode.SelectSingleNode("accesstoken"); //需要修改的子节点
            nodeaccesstoken.InnerText = accesstoken;
            XmlNode nodeatendtime = CustomNode.SelectSingleNode("atendtime"); //需要修改的子节点
            nodeatendtime.InnerText = DateTime.Now.AddHours(8).ToString();
            if (!string.IsNullOrEmpty(refreshtoken))
            {
                XmlNode noderefreshtoken = CustomNode.SelectSingleNode("refreshtoken"); //需要修改的子节点
                noderefreshtoken.InnerText = refreshtoken;
                XmlNode nodertendtime = CustomNode.SelectSingleNode("rtendtime"); //需要修改的子节点
                nodertendtime.InnerText = DateTime.Now.AddMonths(3).ToString();
            }
            XD.Save(xmlpath);
        }
        /// <summary>
        /// 将返回的Json字符串解析为实体对象 
        /// </summary> 
        private static T JsonDeserialize<T>(string jsonString)
        {
            // Uses Newtonsoft's JavaScriptConvert, so the property names of T must match the JSON
            // keys of the reply.
            return (T)JavaScriptConvert.DeserializeObject(jsonString, typeof(T));
        } 
        /// <summary>
        /// 将产品详细与名称转为unicode编码，因为json传值带其他字符时请求会失败
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string ToUnicode(string str)
        {
            byte[] bts = Encoding.Unicode.GetBytes(str);
            string r = "";
            for (int i = 0; i < bts.Length; i += 2)
                r += "\\u" + bts[i + 1].ToString("x").PadLeft(2, '0') + bts[i].ToString("x").PadLeft(2, '0');
            return r;
        }


        /// <summary>
        /// This list is a static cache shared by every instance and request, and it is also the
        /// object that both category methods lock on.
        /// </summary>
        public static List<Category> categoryList = new List<Category>();
        //必须查询数据库后获取，否则会导致页面加载速度变慢 (搜索类目前调用; AliCategory 表只在 Access 库里要查是否存在)
        public static void GetCategoriesByDB()
        {
            // The Count check inside the lock makes concurrent first calls load the rows once. On
            // Access, loading happens only if AccessHelp.GetTables() returns true.
            lock (categoryList) //多个请求同时加载时只加载一次
            {
                if (categoryList.Count == 0)
                {
                    if (BusinessEntitys.CEntityBase.DbClientType != CommonLibrary.DbClientType.Access || AccessHelp.GetTables())
                    {
                        //从数据库获取数据
                        using (DataSet ds = (DataSet)CFactory.CGetData ("<AliCategory needitem=\"*\"/>"))
                        {
                            if (ds != null)
                            {
                                foreach (DataRow dr in ds.Tables[0].Rows)
                                {
                                    Category ca = new Category()
                                    {
                                        applyRealPrice = (bool)dr["applyRealPrice"],
                                        applySpu = (bool)dr["applySpu"],
                                        batchPost = (bool)dr["batchPost"],
                                        catsDescription = dr["catsDescription"].ToString(),
                                        catsId = Convert.ToInt32(dr["catsId"]),
                                        catsName = dr["catsName"].ToString(),
                                        leaf = (bool)dr["leaf"],
                                        spuPriceExt = (bool)dr["spuPriceExt"],
                                        supportMixWholesale = (bool)dr["supportMixWholesale"],
                                        supportOnlineTrade = (bool)dr["supportOnlineTrade"],
                                        supportSKUPrice = (bool)dr["supportSKUPrice"],
                                        tradeType = Convert.ToInt32(dr["tradeType"])
                                    };

                                    // parentCats is stored as comma-separated ids, the same format
                                    // GetCategories writes, and each id must parse as Int32.
                                    string[] parentCats = dr["parentCats"].ToString().Split(',');
                                    List<ParentCats> parentCatsList = new List<ParentCats>();
                                    foreach (string c in parentCats)
                                    {
                                        parentCatsList.Add(new ParentCats()
                                        {
                                            parentCatsId = Convert.ToInt32(c)
                                        });
                                    }
                                    ca.parentCats = parentCatsList.ToArray();
                                    categoryList.Add(ca);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Serves a parent's children from the cache. On a miss, it fetches them from the remote
        /// API, adds them to the cache, and stores them in the database with one batched post. The
        /// catch swallows every error, so a failed post leaves the cache holding rows the database
        /// lacks.
        /// </summary>
        public void GetCategories(string appkey, int parentId)
        {

            try
            {
                lock (categoryList)
                {
                    // A category counts as a direct child only if its single parent is parentId.
                    // For example, parents [5] match parentId 5, but [1,5] do not.
                    List<Category> categories = categoryList.Where(n => n.parentCats.Where(a => a.parentCatsId == parentId).Count() > 0 && n.parentCats.Length == 1).ToList();
                    if (categories.Count == 0)
                    {
                        //从阿里API获取数据
                        StringBuilder operateXml = new StringBuilder();
                        categories = GetChildCategories(parentId, appkey).ToList();
                        categoryList.AddRange(categories);
                        foreach (Category ca in categories)
                        {
                            string pCats = string.Empty;
                            foreach (ParentCats p in ca.parentCats)
                            {
                                // Joins the ids with trailing commas, so "1,5," is trimmed to
                                // "1,5" before it is stored.
                                pCats += p.parentCatsId + ",";
                            }
                            // SecurityElement.Escape escapes XML special characters in the name
                            // and description. The bool values are written as "True" or "False".
                            operateXml.Append("<AliCategory supportMixWholesale=\"" + ca.supportMixWholesale + "\" applySpu=\"" + ca.applySpu + "\" supportSKUPrice=\"" + ca.supportSKUPrice + "\" supportOnlineTrade=\"" + ca.supportOnlineTrade + "\" batchPost=\"" + ca.batchPost + "\" spuPriceExt=\"" + ca.spuPriceExt + "\" leaf=\"" + ca.leaf + "\" applyRealPrice=\"" + ca.applyRealPrice + "\" tradeType=\"" + ca.tradeType + "\" catsId=\"" + ca.catsId + "\" catsName=\"" + System.Security.SecurityElement.Escape(ca.catsName) + "\" parentCats=\"" + pCats.TrimEnd(',') + "\" catsDescription=\"" + System.Security.SecurityElement.Escape(ca.catsDescription) + "\"  OperateType=\"1\"/>");
                        }
                        if (!string.IsNullOrEmpty(operateXml.ToString()))
                        {
                            //Insert数据至AliCategory
                            CFactory.CPostData ("<common>" + operateXml.ToString() + "</common>");
                        }

                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The app key goes in the URL path, and the parent id goes in the query string. LitJson
        /// maps the reply onto Root, and result.toReturn holds the child categories.
        /// </summary>
        private Category[] GetChildCategories(int parentId, string appkey)
        {
            //appkey是给阿里分配的KEY
            string url = "http://gw.open.1688.com:80/openapi/param2/1/cn.alibaba.open/category.getCatListByParentId/" + appkey + "?parentCategoryID=" + parentId + "";
            string result = GetResponse(url);
            Root model = JsonMapper.ToObject<Root>(result);
            return model.result.toReturn;
        }

        /// <summary>
        /// Sends a synchronous GET and reads the whole body as UTF-8. HttpWebRequest.GetResponse
        /// throws a WebException for error status codes.
        /// </summary>
        public string GetResponse(string url)
        {
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "GET";
            request.ContentType = "application/x-www-form-urlencoded";
            request.AllowAutoRedirect = true;
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream dataStream = response.GetResponseStream();
            StreamReader reader = new StreamReader(dataStream, Encoding.GetEncoding("utf-8"));
            string responseString = reader.ReadToEnd();
            response.Close();
            return responseString;
        }
    }
}
