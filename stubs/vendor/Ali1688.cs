// 替身: 1688 开放平台 (gw.open.1688.com), 网站设置 AliOpenApiUrl 指向这里 (/vendor/1688); 由 Web.config 的 httpModules 接入:
//   auth/authorize.htm                      授权页: 会员填登录名后同意, 得到授权码 (10 分钟), 转回 redirect_uri?code=&state=
//   openapi/{http|param2}/1/system.oauth2/getToken/{appkey}
//       grant_type=authorization_code       授权码换 access_token (10 小时) 与 refresh_token (180 天)
//       grant_type=refresh_token            refresh_token 换新的 access_token
//   openapi/param2/1/cn.alibaba.open/{接口}/{appkey}   需有效的 access_token (否则 401), 接口作用于令牌所属会员的店铺:
//       offer.list / offer.get / offer.new / offer.modify / offer.canModify.get, ibank.album.list / ibank.album.create / ibank.image.upload
//   img/{id}.jpg                            上传的图片
// 数据在同一库的 Ali* 表 (ali1688.sql)。签名 _aop_signature 不校验。
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using Npgsql;
using NpgsqlTypes;

namespace vendor
{
    public class Ali1688 : IHttpModule
    {
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

        private const string OfferColumns = "OfferId as \"offerId\", Subject as \"subject\", Details as \"offerDetail\", Unit as \"unit\", Price as \"price\", " +
            "PriceRanges as \"priceRanges\", Amount as \"amount\", CategoryId as \"categoryID\", ImageUris as \"imageUriList\", SkuTradeSupport as \"skuTradeSupport\"";

        public void Init(HttpApplication app)
        {
            app.BeginRequest += (sender, e) =>
            {
                HttpContext context = app.Context;
                string path = context.Request.Path.Substring(context.Request.ApplicationPath.TrimEnd('/').Length);
                if (path.StartsWith("/1688/"))
                {
                    Serve(context, path.Substring(6).Split('/'));
                    app.CompleteRequest();
                }
            };
        }

        public void Dispose()
        {
        }

        private static void Serve(HttpContext context, string[] path)
        {
            HttpRequest r = context.Request;
            HttpResponse w = context.Response;
            if (path[0] == "auth")
            {
                Authorize(context);
            }
            else if (path[0] == "img")
            {
                DataTable image = VendorDb.Query("select Bytes from AliImage where Id::text = @id", "img", new NpgsqlParameter("id", path[1].Split('.')[0]));
                w.ContentType = "image/jpeg";
                w.BinaryWrite(image.Rows.Count == 0 ? new byte[0] : (byte[])image.Rows[0][0]);
            }
            else if (path.Length > 4 && path[4] == "getToken")
            {
                Token(context);
            }
            else
            {
                string login = Convert.ToString(VendorDb.Scalar("select LoginId from AliGrant where Token = @t and Kind = 'access' and Expires > now()",
                    new NpgsqlParameter("t", r["access_token"] ?? "")));
                if (login == "")
                {
                    w.StatusCode = 401;
                    w.StatusDescription = "Unauthorized";
                    return;
                }
                w.ContentType = "application/json";
                w.Write(Json.Serialize(Api(path[4], login, r)));
            }
        }

        /// <summary>授权页: 会员 (登录名) 同意后发授权码</summary>
        private static void Authorize(HttpContext context)
        {
            HttpRequest r = context.Request;
            string login = (r.Form["loginId"] ?? "").Trim();
            if (r.HttpMethod == "POST" && login != "")
            {
                string uri = r.QueryString["redirect_uri"];
                context.Response.Redirect(uri + (uri.Contains("?") ? "&" : "?") + "code=" + Issue("code", login, r.QueryString["client_id"], TimeSpan.FromMinutes(10)) +
                    "&state=" + HttpUtility.UrlEncode(r.QueryString["state"]), false);
                return;
            }
            context.Response.ContentType = "text/html";
            context.Response.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><title>1688 授权</title></head><body><form method=\"post\">" +
                (r.HttpMethod == "POST" ? "<p>请输入会员登录名</p>" : "") +
                "会员登录名 <input name=\"loginId\" /> <input type=\"submit\" value=\"同意授权\" /></form></body></html>");
        }

        private static string Issue(string kind, string login, string appKey, TimeSpan life)
        {
            string token = Guid.NewGuid().ToString("N");
            VendorDb.Scalar("insert into AliGrant (Token, Kind, AppKey, LoginId, Expires) values (@t, @k, @a, @l, @e)", new NpgsqlParameter("t", token),
                new NpgsqlParameter("k", kind), new NpgsqlParameter("a", appKey ?? ""), new NpgsqlParameter("l", login), new NpgsqlParameter("e", DateTime.Now + life));
            return token;
        }

        private static void Token(HttpContext context)
        {
            HttpRequest r = context.Request;
            bool byCode = r.Form["grant_type"] == "authorization_code";
            string sql = byCode
                ? "delete from AliGrant where Token = @t and Kind = 'code' and Expires > now() returning LoginId"
                : "select LoginId from AliGrant where Token = @t and Kind = 'refresh' and Expires > now()";
            string login = Convert.ToString(VendorDb.Scalar(sql, new NpgsqlParameter("t", (byCode ? r.Form["code"] : r.Form["refresh_token"]) ?? "")));
            if (login == "")
            {
                context.Response.StatusCode = 401;
                context.Response.StatusDescription = "Unauthorized";
                return;
            }
            string appKey = r.Form["client_id"];
            string answer = "{\"access_token\":\"" + Issue("access", login, appKey, TimeSpan.FromHours(10)) + "\",\"expires_in\":\"36000\"";
            if (byCode)
            {
                answer += ",\"refresh_token\":\"" + Issue("refresh", login, appKey, TimeSpan.FromDays(180)) + "\",\"refresh_token_expires_in\":\"15552000\"";
            }
            context.Response.ContentType = "application/json";
            context.Response.Write(answer + ",\"resource_owner\":\"" + HttpUtility.JavaScriptStringEncode(login) + "\"}");
        }

        private static object Api(string api, string login, HttpRequest r)
        {
            NpgsqlParameter owner = new NpgsqlParameter("login", login);
            switch (api)
            {
                case "offer.list":
                    return Ok(Offers("select " + OfferColumns + " from AliOffer where LoginId = @login order by OfferId", owner));
                case "offer.get":
                    return Ok(Offers("select " + OfferColumns + " from AliOffer where LoginId = @login and OfferId::text = @id", owner, new NpgsqlParameter("id", r["offerId"] ?? "")));
                case "offer.canModify.get":
                    return Ok(Rows("select i as \"offerId\", exists (select 1 from AliOffer where LoginId = @login and OfferId::text = i) as \"isEditable\" from unnest(@ids) i",
                        owner, new NpgsqlParameter("ids", (r["offerIds"] ?? "").Split(','))));
                case "offer.new":
                case "offer.modify":
                    return Publish(api == "offer.new", login, r.Form["offer"]);
                case "ibank.album.list":
                    return Ok(Rows("select a.Id as \"id\", a.Name as \"name\", a.Authority as \"authority\", to_char(a.CreateDate, 'YYYY-MM-DD HH24:MI:SS') as \"createDate\", " +
                        "(select count(*) from AliImage i where i.AlbumId = a.Id)::int as \"imageCount\" from AliAlbum a where a.LoginId = @login order by a.Id", owner));
                case "ibank.album.create":
                    if (string.IsNullOrEmpty(r["name"]))
                    {
                        return Fail("相册名称不能为空");
                    }
                    return Ok(Rows("insert into AliAlbum (LoginId, Name, Authority) values (@login, @name, @auth) returning Id as \"albumId\", " +
                        "to_char(CreateDate, 'YYYY-MM-DD HH24:MI:SS') as \"createTime\"", owner, new NpgsqlParameter("name", r["name"]),
                        new NpgsqlParameter("auth", NpgsqlDbType.Integer) { Value = int.Parse(r["authority"] ?? "1") }));
                case "ibank.image.upload":
                    List<Dictionary<string, object>> image = Rows("insert into AliImage (AlbumId, Name, Bytes) select Id, @name, @bytes from AliAlbum " +
                        "where Id::text = @album and LoginId = @login returning Id as \"id\", Name as \"name\", 'img/' || Id || '.jpg' as \"url\", length(Bytes) as \"size\"",
                        owner, new NpgsqlParameter("name", r.Form["name"] ?? ""), new NpgsqlParameter("album", r.Form["albumId"] ?? ""),
                        new NpgsqlParameter("bytes", Convert.FromBase64String(r.Form["imageBytes"] ?? "")));
                    return image.Count == 0 ? Fail("相册不存在") : Ok(image);
                default:
                    return Fail("没有这个接口: " + api);
            }
        }

        /// <summary>发布新商品或修改商品; 新商品须有标题与类目</summary>
        private static object Publish(bool isNew, string login, string text)
        {
            Dictionary<string, object> offer;
            try
            {
                offer = Json.Deserialize<Dictionary<string, object>>(text ?? "");
            }
            catch (Exception)
            {
                offer = null;
            }
            if (offer == null)
            {
                return Fail("offer 不是合法的 JSON");
            }
            Func<string, NpgsqlDbType, NpgsqlParameter> p = (key, type) => new NpgsqlParameter(key, type)
            {
                Value = !offer.ContainsKey(key) || offer[key] == null ? (object)DBNull.Value
                    : offer[key] is System.Collections.ArrayList ? string.Join(",", ((System.Collections.ArrayList)offer[key]).ToArray()) : Convert.ToString(offer[key])
            };
            NpgsqlParameter[] ps = { p("offerId", NpgsqlDbType.Text), p("subject", NpgsqlDbType.Text), p("offerDetail", NpgsqlDbType.Text),
                p("price", NpgsqlDbType.Text), p("priceRanges", NpgsqlDbType.Text), p("amount", NpgsqlDbType.Text), p("categoryID", NpgsqlDbType.Text),
                p("imageUriList", NpgsqlDbType.Text), p("skuTradeSupport", NpgsqlDbType.Text), new NpgsqlParameter("login", login) };
            if (isNew && (ps[1].Value == DBNull.Value || ps[1].Value.ToString() == ""))
            {
                return Fail("商品标题不能为空");
            }
            if (isNew && Convert.ToInt64(offer.ContainsKey("categoryID") ? offer["categoryID"] : 0) <= 0)
            {
                return Fail("请选择类目");
            }
            string sql = isNew
                ? "insert into AliOffer (LoginId, Subject, Details, Price, PriceRanges, Amount, CategoryId, ImageUris, SkuTradeSupport) values (@login, @subject, " +
                  "coalesce(@offerDetail, ''), nullif(@price, '')::numeric, coalesce(@priceRanges, ''), coalesce(nullif(@amount, '')::integer, 0), @categoryID::bigint, coalesce(@imageUriList, ''), " +
                  "coalesce(@skuTradeSupport::boolean, false)) returning OfferId::text"
                : "update AliOffer set Subject = coalesce(@subject, Subject), Details = coalesce(@offerDetail, Details), Price = coalesce(nullif(@price, '')::numeric, Price), " +
                  "PriceRanges = coalesce(@priceRanges, PriceRanges), Amount = coalesce(nullif(@amount, '')::integer, Amount), CategoryId = coalesce(@categoryID::bigint, CategoryId), " +
                  "ImageUris = coalesce(@imageUriList, ImageUris), UpdateTime = now() where OfferId::text = @offerId and LoginId = @login returning OfferId::text";
            object id = VendorDb.Scalar(sql, ps);
            return id == null ? Fail("商品不存在") : Ok(new List<object> { id });
        }

        private static List<Dictionary<string, object>> Offers(string sql, params NpgsqlParameter[] ps)
        {
            List<Dictionary<string, object>> offers = Rows(sql, ps);
            foreach (Dictionary<string, object> offer in offers)
            {
                offer["skus"] = Rows("select SpecId as \"specId\", Attributes as \"attributes\", Price as \"price\", Amount as \"amount\" from AliSku where OfferId = @id order by Id",
                    new NpgsqlParameter("id", offer["offerId"]));
                offer["offerId"] = offer["offerId"].ToString();
            }
            return offers;
        }

        private static List<Dictionary<string, object>> Rows(string sql, params NpgsqlParameter[] ps)
        {
            DataTable dt = VendorDb.Query(sql, "rows", ps);
            return dt.Rows.Cast<DataRow>().Select(row => dt.Columns.Cast<DataColumn>()
                .ToDictionary(c => c.ColumnName, c => row[c] == DBNull.Value ? null : row[c])).ToList();
        }

        private static object Ok<T>(List<T> toReturn)
        {
            return new { result = new { success = true, total = toReturn.Count, toReturn = toReturn } };
        }

        private static object Fail(string message)
        {
            return new { message = new[] { message }, result = new { success = false, total = 0, toReturn = new object[0] } };
        }
    }
}
