/*
 * Wraps HTTP calls to the 1688 open platform. It builds a signed authorization page URL, exchanges
 * an authorization code or a refresh token for tokens, and makes signed product, album and image
 * requests, each returning the raw response text. Each signed API call (all but the authorize
 * page) builds one string: the API path without the /openapi/ prefix, then the appkey, then each
 * parameter name and value in name order. It takes an HMAC-SHA1 of that string keyed with the
 * secret key and sends the uppercase hex digest as _aop_signature. A caller goes from the
 * authorize page to GetTokenByCode, then makes token-bearing calls, and renews with
 * GetAccessTokenByRefreshToken. The classes below only hold album and upload result values, and a
 * static class in the System namespace adds string formatting and parsing helpers.
 */
using System;
using System.Web;
using System.Net;
using System.Web.Security;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace nest.admin.pages
{
    /// <summary>
    /// All members are static and keep no state besides the Gateway setting. Each call creates its
    /// own WebClient and HMACSHA1, so calls share nothing and can run in any order once a token
    /// exists.
    /// </summary>
    public class DataSyncAliHelper
    {
        /// <summary>
        /// 1688 开放平台的地址 (设置 AliOpenApiUrl)
        /// </summary>
        private static string Gateway
        {
            // Read from application settings on every access, so every URL below starts with the
            // configured base followed by a path that begins with a slash.
            get { return Properties.Settings.Default.AliOpenApiUrl; }
        }

        /// <summary>
        /// 获取1688应用授权码
        /// 授权页面的url
        /// </summary>
        /// <returns></returns>
        public static string GetAuthorizePageUrl(string appkey, string secretkey, string redirecturi, string state)
        {
            // The signed text is each parameter name followed directly by its value, with no
            // separators, names in alphabetical order (client_id, redirect_uri, site, state). The
            // site is fixed to china, so its name and value appear as one literal. Any parameter
            // changed in the URL below must change here too, or the signature no longer matches
            // it.
            string signSource = "client_id" + appkey + "redirect_uri" + redirecturi + "sitechinastate" + state;
            byte[] key = Encoding.UTF8.GetBytes(secretkey);
            HMACSHA1 myHMACSHA1 = new HMACSHA1(key);
            myHMACSHA1.ComputeHash(Encoding.UTF8.GetBytes(signSource));
            // The return value of ComputeHash is ignored and the Hash property read instead; after
            // the call both hold the same 20-byte digest.
            byte[] sign = myHMACSHA1.Hash;
            // BitConverter gives dash-separated uppercase pairs such as 0A-1F-..., so removing the
            // dashes leaves 40 hex characters for the 20 digest bytes.
            string hexSign = BitConverter.ToString(sign).Replace("-", string.Empty).ToUpper();
            // The values go into the query exactly as they were signed, with no URL encoding
            // applied.
            return Gateway + "/auth/authorize.htm?client_id=" + appkey + "&site=china&redirect_uri=" + redirecturi + "&state=" + state + "&_aop_signature=" + hexSign;
        }

        /// <summary>
        /// Exchanges the code delivered to redirecturi for tokens using the authorization_code
        /// grant, with need_refresh_token=true so a refresh token can be used later by
        /// GetAccessTokenByRefreshToken. No signature is sent; the secret key travels as
        /// client_secret in the form body.
        /// </summary>
        public static string GetTokenByCode(string code, string appkey, string secretkey, string redirecturi)
        {
            try
            {
                string postData = "grant_type=authorization_code&need_refresh_token=true&client_id=" + appkey + "&client_secret=" + secretkey + "&redirect_uri=" + redirecturi + "&code=" + code;

                // The appkey is the last path segment of the token endpoint, here under the http
                // path.
                string tokenUrl = Gateway + "/openapi/http/1/system.oauth2/getToken/" + appkey;

                WebClient wc1 = new WebClient();
                wc1.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                // UploadString posts the body and returns the response text unparsed. Any failure,
                // including an HTTP error status that WebClient raises as an exception, becomes an
                // empty string, so callers test for empty rather than catch.
                return wc1.UploadString(tokenUrl, postData);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Renews a token with the refresh_token grant on the param2 path, unlike the http path
        /// used by GetTokenByCode. Like that method, it sends no signature and returns an empty
        /// string on any failure.
        /// </summary>
        public static string GetAccessTokenByRefreshToken(string refreshToken, string appkey, string secretkey, string redirecturi)
        {
            try
            {
                string postData = "grant_type=refresh_token&client_id=" + appkey + "&client_secret=" + secretkey + "&refresh_token=" + refreshToken;

                string refreshUrl = Gateway + "/openapi/param2/1/system.oauth2/getToken/" + appkey;

                WebClient wc1 = new WebClient();
                wc1.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                return wc1.UploadString(refreshUrl, postData);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 调用1688的API接口来做产品是否允许修改
        /// </summary>
        /// <param name="offerId"></param>
        /// <param name="appkey"></param>
        /// <param name="secretkey"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public static string CheckProductByOfferId(string offerId, string appkey, string secretkey, string accesstoken)
        {
            try
            {
                // The offerId argument is signed under the plural name offerIds, the same name
                // used in the query string below, so both places must keep that name.
                string paraSeq = "param2/1/cn.alibaba.open/offer.canModify.get/" + appkey + "access_token" + accesstoken + "offerIds" + offerId;

                // Same HMAC steps as GetAuthorizePageUrl, with the UTF-8 bytes of the secret key
                // as the HMAC key.
                byte[] key = Encoding.UTF8.GetBytes(secretkey);
                HMACSHA1 myHMACSHA1 = new HMACSHA1(key);
                myHMACSHA1.ComputeHash(Encoding.UTF8.GetBytes(paraSeq));
                byte[] sign = myHMACSHA1.Hash;
                string hexSign = BitConverter.ToString(sign).Replace("-", string.Empty).ToUpper();


                string url = Gateway + "/openapi/param2/1/cn.alibaba.open/offer.canModify.get/" + appkey + "?offerIds=" + offerId + "&access_token=" + accesstoken + "&_aop_signature=" + hexSign;

                WebClient c = new WebClient();
                // DownloadData issues a GET, and the bytes are decoded as UTF-8 so that Chinese
                // text in the response survives.
                return Encoding.UTF8.GetString(c.DownloadData(url));
            }
            catch (Exception ex)
            {
                // Unlike the token methods, failures return the exception message. The caller gets
                // either the response body or a plain message and must tell them apart.
                return ex.Message;
            }
        }

        /// <summary>
        /// 调用1688的API接口来获取信息
        /// </summary>
        /// <param name="offerId"></param>
        /// <param name="appkey"></param>
        /// <param name="secretkey"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public static string GetProductByOfferId(string offerId, string appkey, string secretkey, string accesstoken)
        {
            try
            {
                // returnFields is fixed to offerId,imageList and signed with the literal comma, so
                // the query string below must carry the identical text or the signature will not
                // match.
                string paraSeq = "param2/1/cn.alibaba.open/offer.get/" + appkey + "access_token" + accesstoken + "offerId" + offerId + "returnFieldsofferId,imageList";

                byte[] key = Encoding.UTF8.GetBytes(secretkey);
                HMACSHA1 myHMACSHA1 = new HMACSHA1(key);
                myHMACSHA1.ComputeHash(Encoding.UTF8.GetBytes(paraSeq));
                byte[] sign = myHMACSHA1.Hash;
                string hexSign = BitConverter.ToString(sign).Replace("-", string.Empty).ToUpper();

                string url = Gateway + "/openapi/param2/1/cn.alibaba.open/offer.get/" + appkey + "?offerId=" + offerId + "&returnFields=offerId,imageList&access_token=" + accesstoken + "&_aop_signature=" + hexSign;

                WebClient c = new WebClient();
                return Encoding.UTF8.GetString(c.DownloadData(url));
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 调用1688的API接口来上传产品的相关信息
        /// </summary>
        /// <param name="offer"></param>
        /// <param name="appkey"></param>
        /// <param name="secretkey"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public static string PublishProduct(string offer,string appkey, string secretkey, string accesstoken, int type)
        {
            try
            {
                // Operation starts as offer.new, so type 1 and any value other than 2 publish a
                // new offer, and only type 2 selects offer.modify. For example, type 0 gives
                // offer.new and type 2 gives offer.modify.
                string Operation = "offer.new";
                switch (type)
                {
                    case 1:
                        Operation = "offer.new";
                        break;
                    case 2:
                        Operation = "offer.modify";
                        break;
                }

                // The signed text is built from the raw offer text, before any encoding.
                string paraSeq = "param2/1/cn.alibaba.open/" + Operation + "/" + appkey + "access_token" + accesstoken + "offer" + offer;

                byte[] key = Encoding.UTF8.GetBytes(secretkey);
                HMACSHA1 myHMACSHA1 = new HMACSHA1(key);
                myHMACSHA1.ComputeHash(Encoding.UTF8.GetBytes(paraSeq));
                byte[] sign = myHMACSHA1.Hash;
                string hexSign = BitConverter.ToString(sign).Replace("-", string.Empty).ToUpper();

                // Encoding must come after signing, because the signature covers the decoded value
                // that form decoding restores. Encoding also keeps &, = and + inside the offer
                // text from splitting or changing the form fields.
                offer = HttpUtility.UrlEncode(offer, System.Text.Encoding.UTF8);

                string postData = "offer="+offer+"&access_token=" + accesstoken + "&_aop_signature=" + hexSign;

                string Uploadurl = Gateway + "/openapi/param2/1/cn.alibaba.open/" + Operation + "/" + appkey;

                WebClient wc1 = new WebClient();
                // charset=utf-8 matches the UTF-8 encoding applied to offer above.
                wc1.Headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
                return wc1.UploadString(Uploadurl, postData);
            }
            catch (Exception ex)
            {
                // As with the other API calls, the exception message is returned in place of a
                // response body.
                return ex.Message;
            }
        }

        /// <summary>
        /// 获取产品图片1688的相册列表
        /// </summary>
        /// <param name="appkey"></param>
        /// <param name="secretkey"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public static string GetPhotoAlbum(string appkey, string secretkey, string accesstoken)
        {
            try
            {
                // albumType is fixed to CUSTOM, both in the signed text and in the query.
                string paraSeq = "param2/1/cn.alibaba.open/ibank.album.list/" + appkey + "access_token" + accesstoken + "albumTypeCUSTOM";

                byte[] key = Encoding.UTF8.GetBytes(secretkey);
                HMACSHA1 myHMACSHA1 = new HMACSHA1(key);
                myHMACSHA1.ComputeHash(Encoding.UTF8.GetBytes(paraSeq));
                byte[] sign = myHMACSHA1.Hash;
                string hexSign = BitConverter.ToString(sign).Replace("-", string.Empty).ToUpper();

                string url = Gateway + "/openapi/param2/1/cn.alibaba.open/ibank.album.list/" + appkey + "?albumType=CUSTOM&access_token=" + accesstoken + "&_aop_signature=" + hexSign;

                WebClient wc1 = new WebClient();
                return Encoding.UTF8.GetString(wc1.DownloadData(url));
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 创建1688图片相册
        /// </summary>
        /// <param name="albumName"></param>
        /// <param name="appkey"></param>
        /// <param name="secretkey"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public static string CreatePhotoAlbum(string albumName, string appkey, string secretkey, string accesstoken)
        {
            try
            {
                // The signed text orders fields by name (access_token, authority, name), so
                // authority1 comes before the album name, while the query below lists them in a
                // different order.
                string paraSeq = "param2/1/cn.alibaba.open/ibank.album.create/" + appkey + "access_token" + accesstoken + "authority1name" + albumName;

                byte[] key = Encoding.UTF8.GetBytes(secretkey);
                HMACSHA1 myHMACSHA1 = new HMACSHA1(key);
                myHMACSHA1.ComputeHash(Encoding.UTF8.GetBytes(paraSeq));
                byte[] sign = myHMACSHA1.Hash;
                string hexSign = BitConverter.ToString(sign).Replace("-", string.Empty).ToUpper();

                // Although this creates an album, it is sent as a GET through DownloadData, like
                // the read-only calls.
                string albumurl = Gateway + "/openapi/param2/1/cn.alibaba.open/ibank.album.create/" + appkey + "?name=" + albumName + "&authority=1&access_token=" + accesstoken + "&_aop_signature=" + hexSign;

                WebClient wc1 = new WebClient();
                return Encoding.UTF8.GetString(wc1.DownloadData(albumurl));
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 下载产品图片的字节数据
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <returns></returns>
        public static byte[] GetProductImgBytes(string imgUrl)
        {
            try
            {
                WebClient wc = new WebClient();
                // Any download failure returns null instead of throwing. Passing that null to
                // UploadProductImg makes Convert.ToBase64String throw there, which comes back as
                // that method's returned exception message.
                return wc.DownloadData(imgUrl);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// 调用1688的API接口将图片上传到相册
        /// </summary>
        /// <param name="albumId"></param>
        /// <param name="imgName"></param>
        /// <param name="imgBytes"></param>
        /// <param name="appkey"></param>
        /// <param name="secretkey"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        public static string UploadProductImg(string albumId, string imgName, byte[] imgBytes, string appkey, string secretkey, string accesstoken)
        {
            try
            {
                // The image is signed as its Base64 text, between albumId and name in name order
                // (access_token, albumId, imageBytes, name). Base64 is a third larger than the
                // bytes, so a 3 MB image adds about 4 MB of text to the HMAC input and the same
                // again to the body.
                string paraSeq = "param2/1/cn.alibaba.open/ibank.image.upload/" + appkey + "access_token" + accesstoken + "albumId" + albumId + "imageBytes" + System.Convert.ToBase64String(imgBytes) + "name" + imgName;

                byte[] key = Encoding.UTF8.GetBytes(secretkey);
                HMACSHA1 myHMACSHA1 = new HMACSHA1(key);
                myHMACSHA1.ComputeHash(Encoding.UTF8.GetBytes(paraSeq));
                byte[] sign = myHMACSHA1.Hash;
                string hexSign = BitConverter.ToString(sign).Replace("-", string.Empty).ToUpper();

                // The signature covers the raw Base64 and the raw name, while the body carries
                // both URL-encoded. Base64 can contain +, / and =, and an unencoded + would decode
                // as a space, breaking both the image and the signature.
                string postData = "albumId=" + albumId + "&name=" + HttpUtility.UrlEncode(imgName, System.Text.Encoding.UTF8) + "&access_token=" + accesstoken + "&_aop_signature=" + hexSign + "&imageBytes=" + HttpUtility.UrlEncode(System.Convert.ToBase64String(imgBytes), Encoding.UTF8);

                string url = Gateway + "/openapi/param2/1/cn.alibaba.open/ibank.image.upload/" + appkey;

                WebClient wc1 = new WebClient();
                wc1.Headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
                // Returns the response text, or the exception message from the catch below if
                // anything fails.
                return wc1.UploadString(url, postData);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 获取时间戳（UTC毫秒数）
        /// </summary>
        /// <returns></returns>
        public static string GetTimeStamp()
        {
            // Counts milliseconds since 1970-01-01 00:00 UTC, starting from UtcNow so the local
            // time zone has no effect. For example, 1.5 seconds after the epoch gives
            // TotalMilliseconds 1500.0 and returns "1500"; Convert.ToInt64 rounds a fractional
            // millisecond rather than truncating it.
            System.TimeSpan ts1 = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts1.TotalMilliseconds).ToString();
        }
    }


    #region 获取相册的结果助手类

    /// <summary>
    /// 获取1688产品相册的对象 助手对象类
    /// </summary>
    public class GetAlbumResult
    {
        /// <summary>
        /// The wrapper holds one result, which in turn holds total, the toReturn array and success;
        /// this stays null until set.
        /// </summary>
        private ResultGAlbum _result;
        /// <summary>
        /// 获取相册后返回的结果
        /// </summary>
        public ResultGAlbum result
        {
            get { return _result; }
            set { _result = value; }
        }
    }

    /// <summary>
    /// 获取的相册 助手类
    /// </summary>
    public class ResultGAlbum
    {
        /// <summary>
        /// total and toReturn are set independently and nothing ties total to the array length, so
        /// loops should run over toReturn itself.
        /// </summary>
        private int _total;
        /// <summary>
        /// 获取的相册数量
        /// </summary>
        public int total
        {
            get { return _total; }
            set { _total = value; }
        }

        private ToReturnGAlbum[] _toReturn;
        /// <summary>
        /// 获取的相册列表
        /// </summary>
        public ToReturnGAlbum[] toReturn
        {
            get { return _toReturn; }
            set { _toReturn = value; }
        }

        /// <summary>
        /// Stays false unless explicitly set to true.
        /// </summary>
        private bool _success;
        /// <summary>
        /// 获取相册是否成功
        /// </summary>
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
    }
    /// <summary>
    /// 获取的相册列表对象 助手类
    /// </summary>
    public class ToReturnGAlbum
    {
        /// <summary>
        /// A long here, while UploadProductImg takes the album id as a string, so the value needs
        /// converting when passed there.
        /// </summary>
        private long _id;
        /// <summary>
        /// 相册ID 
        /// </summary>
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        private int _authority;
        /// <summary>
        /// 相册权限 0:不可见, 1:完全可见, 3:可copy(不支持了)）
        /// </summary>
        public int authority
        {
            get { return _authority; }
            set { _authority = value; }
        }

        private string _coverPicUrl;
        /// <summary>
        /// 图片封面Url
        /// </summary>
        public string coverPicUrl
        {
            get { return _coverPicUrl; }
            set { _coverPicUrl = value; }
        }

        /// <summary>
        /// Kept as a string, while the ids in this class are numeric.
        /// </summary>
        private string _accountId;
        /// <summary>
        /// 账号ID
        /// </summary>
        public string accountId
        {
            get { return _accountId; }
            set { _accountId = value; }
        }

        private int _coverPicId;
        /// <summary>
        /// 图片封面ID
        /// </summary>
        public int coverPicId
        {
            get { return _coverPicId; }
            set { _coverPicId = value; }
        }

        private int _imageCount;
        /// <summary>
        /// 图片统计数
        /// </summary>
        public int imageCount
        {
            get { return _imageCount; }
            set { _imageCount = value; }
        }

        private string _description;
        /// <summary>
        /// 描述
        /// </summary>
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }

        private string _name;
        /// <summary>
        /// 相册名称
        /// </summary>
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Kept as text and never parsed here; the ToDateTime extension below can turn it into a
        /// DateTime? when needed.
        /// </summary>
        private string _createDate;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }

        private string _type;
        /// <summary>
        /// 相册类型
        /// </summary>
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }
    }
    #endregion 检索相册结果的助手类



    #region 创建相册的结果助手类

    /// <summary>
    /// 创建1688产品相册的助手类
    /// </summary>
    public class CreateAlbumResult
    {
        /// <summary>
        /// message and code are string arrays rather than single values, and either stays null
        /// until set.
        /// </summary>
        private string[] _message;
        /// <summary>
        /// 错误信息
        /// </summary>
        public string[] message
        {
            get { return _message; }
            set { _message = value; }
        }

        private ResultCAlbum _result;
        /// <summary>
        /// 创建相册返回的结果
        /// </summary>
        public ResultCAlbum result
        {
            get { return _result; }
            set { _result = value; }
        }

        private string[] _code;
        /// <summary>
        /// 编号
        /// </summary>
        public string[] code
        {
            get { return _code; }
            set { _code = value; }
        }
    }

    /// <summary>
    /// 创建的相册 助手类
    /// </summary>
    public class ResultCAlbum
    {
        private int _total;
        /// <summary>
        /// 创建的相册总数量
        /// </summary>
        public int total
        {
            get { return _total; }
            set { _total = value; }
        }

        /// <summary>
        /// Each entry carries the albumId of a created album, which UploadProductImg then takes in
        /// string form.
        /// </summary>
        private ToReturnCAlbum[] _toReturn;
        /// <summary>
        /// 创建的相册列表
        /// </summary>
        public ToReturnCAlbum[] toReturn
        {
            get { return _toReturn; }
            set { _toReturn = value; }
        }

        private bool _success;
        /// <summary>
        /// 是否成功创建
        /// </summary>
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
    }
    /// <summary>
    /// 创建1688产品相册的结果列表
    /// </summary>
    public class ToReturnCAlbum
    {
        private string _createTime;
        /// <summary>
        /// 相册创建时间
        /// </summary>
        public string createTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }

        /// <summary>
        /// A long, matching the id type in ToReturnGAlbum.
        /// </summary>
        private long _albumId;
        /// <summary>
        /// 相册ID
        /// </summary>
        public long albumId
        {
            get { return _albumId; }
            set { _albumId = value; }
        }
    }
    #endregion 创建相册结果的助手类



    #region 上传产品图片到相册的结果助手类

    /// <summary>
    /// 上传产品图片到相册的助手类
    /// </summary>
    public class UpProImgResult
    {
        /// <summary>
        /// Same shape as CreateAlbumResult: message and code arrays plus a result holding total,
        /// toReturn and success.
        /// </summary>
        private string[] _message;
        /// <summary>
        /// 错误信息
        /// </summary>
        public string[] message
        {
            get { return _message; }
            set { _message = value; }
        }

        private ResultUpProImg _result;
        /// <summary>
        /// 上传产品图到相册返回的结果
        /// </summary>
        public ResultUpProImg result
        {
            get { return _result; }
            set { _result = value; }
        }

        private string[] _code;
        /// <summary>
        /// 编号
        /// </summary>
        public string[] code
        {
            get { return _code; }
            set { _code = value; }
        }
    }

    /// <summary>
    /// 产品图片上传到相册 助手类
    /// </summary>
    public class ResultUpProImg
    {
        private int _total;
        /// <summary>
        /// 产品图上传到相册总数量
        /// </summary>
        public int total
        {
            get { return _total; }
            set { _total = value; }
        }

        /// <summary>
        /// As with the album results, total is not tied to the length of this array.
        /// </summary>
        private ToReturnUpProImg[] _toReturn;
        /// <summary>
        /// 产品图上传到相册列表
        /// </summary>
        public ToReturnUpProImg[] toReturn
        {
            get { return _toReturn; }
            set { _toReturn = value; }
        }

        private bool _success;
        /// <summary>
        /// 是否成功上传产品图
        /// </summary>
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
    }
    /// <summary>
    /// 上传产品图片到相册的结果列表
    /// </summary>
    public class ToReturnUpProImg
    {
        /// <summary>
        /// The image id is a long, while size below is an int.
        /// </summary>
        private long _id;
        /// <summary>
        /// 产品图片ID
        /// </summary>
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _createTime;
        /// <summary>
        /// 产品图片上传时间
        /// </summary>
        public string createTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }

        private string _desc;
        /// <summary>
        /// 描述
        /// </summary>
        public string desc
        {
            get { return _desc; }
            set { _desc = value; }
        }

        private string _name;
        /// <summary>
        /// 产品图片名称
        /// </summary>
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// A separate URL from url below, kept so a caller can choose the smaller image.
        /// </summary>
        private string _urlMini;
        /// <summary>
        /// 产品图片的缩略图
        /// </summary>
        public string urlMini
        {
            get { return _urlMini; }
            set { _urlMini = value; }
        }

        private string _url;
        /// <summary>
        /// 产品图片url
        /// </summary>
        public string url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// An int, so it cannot hold a value above int.MaxValue.
        /// </summary>
        private int _size;
        /// <summary>
        /// 产品图片大小
        /// </summary>
        public int size
        {
            get { return _size; }
            set { _size = value; }
        }
    }

    #endregion 上传产品图片到相册的助手类

}

namespace System
{
    /// <summary>
    /// string类型的扩展方法，扩充他的原有的方法
    /// </summary>
    public static class ExtentionMethod
    {
        /// <summary>
        /// 定义一个类似于string.format的扩展方法
        /// </summary>
        /// <param name="str"></param>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static string FormatMe(this string str, params object[] paras) // 扩展方法，必须定义在非嵌套的静态类中。
        {
            // A thin wrapper over string.Format: "{0}-{1}".FormatMe(3, 4) gives "3-4". A
            // placeholder with no matching argument throws FormatException. Because the class is
            // declared in namespace System, these extensions are visible in any file that imports
            // System.
            return string.Format(str, paras);
        }

        /// <summary>
        /// 将字符串转换成int型。带缺省值。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int ToInt(this string str, int defaultValue)
        {
            int ret;
            // TryParse fails on null, empty text, non-digits or values outside the int range. So
            // "42" gives 42, while "4.2" and "3000000000" give defaultValue. Passing an int
            // default makes the compiler pick this overload over the int? one.
            return int.TryParse(str, out ret) ? ret : defaultValue;
        }

        /// <summary>
        /// 将字符串转换成int?类型。转换失败时返回缺省值。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int? ToInt(this string str, int? defaultValue)
        {
            int ret;
            // Chosen when the default is null or an int? value. For example, "x".ToInt(null)
            // returns null and "7".ToInt(null) returns 7.
            return int.TryParse(str, out ret) ? ret : defaultValue;
        }

        /// <summary>
        /// 将字符串转换成可空类型的DateTime?。
        /// </summary>
        /// <param name="str"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static DateTime? ToDateTime(this string str, DateTime? defaultValue = null)
        {
            DateTime ret;
            // DateTime.TryParse uses the current culture, so the same text can parse differently
            // under another culture. Null, empty or unparsable text returns defaultValue, which is
            // itself null when omitted.
            return DateTime.TryParse(str, out ret) ? ret : defaultValue;
        }
    }
}
