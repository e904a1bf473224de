/*
 * Stand-in for the vendor's inventory service Nest.Archives (and its Netsharp.Enterprise.Archives model),
 * written from its callers in src/pages/AliData, src/pages/ashx/AliMa.ashx.cs and Global.asax.cs:
 *  - entities SalesChannel (a company's 1688 shop, table SalesChannel of stubs/vendor/saleschannel.sql,
 *    one company's by ExtS2 = CID), Company (the site's Company table), NInventory, NPriceRange, NSku
 *    (the site's tables that Products_edit and Aliproduct.ashx read), QAlbum;
 *  - ISalesChannelService and INInventoryService: the shops and their tokens, and through the 1688 open
 *    platform (its address is the site's setting AliOpenApiUrl; here the stand-in stubs/vendor/Ali1688.cs)
 *    the shop's offers, albums and images;
 *  - NInventoryController, CompanyBP, AuthorizeManager, EntityHelper, BasePage.
 * A channel has authority while its access token lasts; after that its refresh token, while it lasts,
 * gets a new access token.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;
using Nest.Archives.Entity;
using Nest.Archives.Interface;
using Netsharp.Communication.Client;
using Netsharp.Core;
using Netsharp.Enterprise.Archives.Entity;
using Netsharp.Enterprise.Archives.Interface;
using Netsharp.Persistence;
using Newtonsoft.Json.Linq;
using Npgsql;

namespace Netsharp.Enterprise.Archives.Entity
{
    public class SalesChannel : IRow
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string AppKey { get; set; }
        public string SecretsKey { get; set; }
        public string SessionKey { get; set; }
        public DateTime? SessionKeyExpires { get; set; }
        public string RefreshToken { get; set; }
        public DateTime? RefreshTokenExpires { get; set; }
        public string ExtS1 { get; set; }
        public string ExtS2 { get; set; }
        public string ExtS3 { get; set; }
        public EntityState EntityState { get; set; }
    }

    public class Company
    {
        public string CID { get; set; }
        public string Xuleihao { get; set; }
        public string CompanyName { get; set; }
    }
}

namespace Netsharp.Enterprise.Archives.Interface
{
    public interface ISalesChannelService
    {
        Set QuerySet(Oql oql);
        object QueryFirst(Oql oql);
        SalesChannel CreateInstance();
        SalesChannel Save(SalesChannel entity);
    }
}

namespace Nest.Archives.Entity
{
    public class NInventory
    {
        public int Id { get; set; }
        public int IdProduct { get; set; }
        public string OfferId { get; set; }
        public string Subject { get; set; }
        public string Details { get; set; }
        public string Unit { get; set; }
        public bool IsSkuOffer { get; set; }
        public bool IsSkuTradeSupported { get; set; }
        public int Amount { get; set; }
        public DateTime UpdateTime { get; set; }
        public long Ts { get; set; }
        public List<NPriceRange> PriceRanges { get; set; }
        public List<NSku> Skus { get; set; }
    }

    public class NPriceRange
    {
        public int Id { get; set; }
        public int IdNInventory { get; set; }
        public decimal Price { get; set; }
        public string Range { get; set; }
        public DateTime UpdateTime { get; set; }
        public long Ts { get; set; }
    }

    public class NSku
    {
        public int Id { get; set; }
        public int IdNInventory { get; set; }
        public string SpecId { get; set; }
        public string Attributes { get; set; }
        public decimal? Price { get; set; }
        public int Amount { get; set; }
        public NInventory NInventory { get; set; }
    }

    public class QAlbum
    {
        public string Name { get; set; }
        public long Id { get; set; }
        public int ImageCount { get; set; }
    }
}

namespace Nest.Archives.Interface
{
    public interface INInventoryService
    {
        SalesChannel ReQuerySalesChannel(Guid id);
        bool HadAuthority(Guid id);
        void GetAccessToken(Guid id, string code);
        void RefreshAllSalesChannelAccessToken();
        Table<NInventory> QueryOnlineSet(SalesChannel channel);
        Set DownLoadInventory(List<string> offerIds, SalesChannel channel);
        string ModifyOffers(SalesChannel channel, string offerId, string subject, string priceRanges, string amount);
        List<QAlbum> GetAlbumList(SalesChannel channel);
        string UploadImage(SalesChannel channel, string albumId, string fileName, byte[] data);
    }
}

namespace Nest.Archives.Controller
{
    public class BasePage : System.Web.UI.Page
    {
    }

    public class CompanyBP
    {
        /// <summary>网站的公司 (Company 表最后一行)</summary>
        public Company GetCompany()
        {
            return Db.Select<Company>("select * from Company order by ID desc limit 1").FirstOrDefault();
        }
    }

    public class AuthorizeManager
    {
        public AuthorizeManager(string appKey, string secretsKey)
        {
        }

        /// <summary>授权回调带回的授权码; state 不是发起授权的那个时为空</summary>
        public string GetAuth(string state, HttpRequest request)
        {
            return request.QueryString["state"] == state ? request.QueryString["code"] : null;
        }
    }

    public static class EntityHelper
    {
        /// <summary>本地库中库存服务所写各表的建表语句</summary>
        public static List<string> GetCreateAccessTableScript()
        {
            Dictionary<Type, string> types = new Dictionary<Type, string> { { typeof(string), "text" }, { typeof(int), "integer" },
                { typeof(long), "bigint" }, { typeof(decimal), "numeric" }, { typeof(bool), "boolean" }, { typeof(DateTime), "timestamp" } };
            return new[] { typeof(NInventory), typeof(NPriceRange), typeof(NSku) }.Select(t => "create table " + t.Name + " (Id serial primary key, " +
                string.Join(", ", Db.Columns(t).Where(p => p.Name != "Id").Select(p => p.Name + " " + types[Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType])) + ")").ToList();
        }
    }

    public class NInventoryController
    {
        public Company GetCompany()
        {
            return new CompanyBP().GetCompany();
        }

        /// <summary>转到 1688 的授权页, 授权后回到 /pages/AliData/Authorize.aspx (state = 渠道 Id)</summary>
        public void AuthorizeRequest(string id, HttpRequest request, HttpResponse response)
        {
            SalesChannel channel = ServiceFactory.Create<INInventoryService>().ReQuerySalesChannel(new Guid(id));
            string back = request.Url.Scheme + "://" + request.Url.Authority + "/pages/AliData/Authorize.aspx";
            response.Redirect(AliOpenApi.Url + "/auth/authorize.htm?client_id=" + channel.AppKey + "&site=china&redirect_uri=" +
                HttpUtility.UrlEncode(back) + "&state=" + id, false);
        }

        public bool Validate(NInventory entity, ref string msg)
        {
            if (string.IsNullOrEmpty(entity.Subject))
            {
                msg = "没有标题";
            }
            else if (entity.PriceRanges.Count == 0 && !entity.IsSkuTradeSupported)
            {
                msg = "没有价格区间";
            }
            return msg == string.Empty;
        }

        /// <summary>
        /// 把下载的商品存为本地产品 (Products, AliOfferId = OfferId) 与其库存、价格区间和 SKU;
        /// 已下载过的商品 (同一 OfferId) 更新原来的产品
        /// </summary>
        public void SaveNInventory(SalesChannel channel, NInventory entity)
        {
            NInventory old = Db.Select<NInventory>("select * from NInventory where OfferId = @o", new NpgsqlParameter("o", entity.OfferId)).FirstOrDefault();
            decimal? price = entity.PriceRanges.Select(r => (decimal?)r.Price).FirstOrDefault() ?? entity.Skus.Select(s => s.Price).FirstOrDefault();
            NpgsqlParameter[] product = { new NpgsqlParameter("n", entity.Subject), new NpgsqlParameter("p", (object)price ?? DBNull.Value),
                new NpgsqlParameter("r", entity.Details ?? ""), new NpgsqlParameter("o", entity.OfferId), new NpgsqlParameter("id", old == null ? 0 : old.IdProduct) };
            entity.IdProduct = old == null
                ? Db.Select<NInventory>("insert into Products (ProductName, Price, Remark, AliOfferId) values (@n, @p, @r, @o) returning ID as IdProduct", product)[0].IdProduct
                : old.IdProduct;
            if (old != null)
            {
                Db.Execute("update Products set ProductName = @n, Price = @p, Remark = @r where ID = @id", product);
                Db.Execute("delete from NPriceRange where IdNInventory = @i; delete from NSku where IdNInventory = @i; delete from NInventory where Id = @i",
                    new[] { new NpgsqlParameter("i", old.Id) });
            }
            entity.UpdateTime = DateTime.Now;
            entity.Ts = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            Db.Save(entity, EntityState.New);
            foreach (NPriceRange range in entity.PriceRanges)
            {
                range.IdNInventory = entity.Id;
                range.UpdateTime = entity.UpdateTime;
                range.Ts = entity.Ts;
                Db.Save(range, EntityState.New);
            }
            foreach (NSku sku in entity.Skus)
            {
                sku.IdNInventory = entity.Id;
                Db.Save(sku, EntityState.New);
            }
        }
    }

    /// <summary>1688 开放平台的调用 (不签名)</summary>
    internal static class AliOpenApi
    {
        /// <summary>网站的设置 AliOpenApiUrl (Web.config 的 applicationSettings), 缺省为 1688 的地址</summary>
        public static string Url
        {
            get
            {
                XmlDocument config = new XmlDocument();
                config.Load(System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, "Web.config"));
                XmlNode value = config.SelectSingleNode("/configuration/applicationSettings/nest.admin.Properties.Settings/setting[@name='AliOpenApiUrl']/value");
                return (value == null ? "https://gw.open.1688.com" : value.InnerText).TrimEnd('/');
            }
        }

        public static JObject Post(string path, string form)
        {
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
                return JObject.Parse(client.UploadString(Url + "/openapi/" + path, form));
            }
        }

        /// <summary>调用 cn.alibaba.open 的接口; 失败时抛出平台的错误信息</summary>
        public static JArray Call(SalesChannel channel, string api, string form)
        {
            JObject answer = Post("param2/1/cn.alibaba.open/" + api + "/" + channel.AppKey, form + "&access_token=" + channel.SessionKey);
            if (!(bool)answer["result"]["success"])
            {
                throw new NetsharpException(string.Join(",", answer["message"].Select(m => (string)m)));
            }
            return (JArray)answer["result"]["toReturn"];
        }

        public static string Encode(string value)
        {
            return HttpUtility.UrlEncode(value ?? "", Encoding.UTF8);
        }
    }
}

namespace Nest.Archives.Service
{
    using Nest.Archives.Controller;

    internal class SalesChannelService : ISalesChannelService
    {
        public Set QuerySet(Oql oql)
        {
            return new Set().Add(Db.Query<SalesChannel>(oql));
        }

        public object QueryFirst(Oql oql)
        {
            return Db.Query<SalesChannel>(oql).FirstOrDefault();
        }

        /// <summary>新渠道: 店铺授权给本服务在 1688 的应用</summary>
        public SalesChannel CreateInstance()
        {
            return new SalesChannel { Id = Guid.NewGuid(), AppKey = "8001688", SecretsKey = "nestarchives" };
        }

        public SalesChannel Save(SalesChannel entity)
        {
            if (entity.EntityState != EntityState.Deleted && string.IsNullOrEmpty(entity.Name))
            {
                throw new NetsharpException("渠道名称不能为空");
            }
            Db.Save(entity, entity.EntityState);
            entity.EntityState = EntityState.Persisted;
            return entity;
        }
    }

    internal class NInventoryService : INInventoryService
    {
        public SalesChannel ReQuerySalesChannel(Guid id)
        {
            return Db.Select<SalesChannel>("select * from SalesChannel where Id = @id", new NpgsqlParameter("id", id)).FirstOrDefault();
        }

        public bool HadAuthority(Guid id)
        {
            return Authorized(ReQuerySalesChannel(id));
        }

        /// <summary>访问令牌有效, 或已过期但刷新令牌还能换到新的</summary>
        private bool Authorized(SalesChannel channel)
        {
            if (channel == null || string.IsNullOrEmpty(channel.RefreshToken))
            {
                return false;
            }
            if (channel.SessionKeyExpires > DateTime.Now)
            {
                return true;
            }
            return channel.RefreshTokenExpires > DateTime.Now && Refresh(channel);
        }

        private SalesChannel Require(SalesChannel channel)
        {
            if (!Authorized(channel))
            {
                throw new NetsharpException("该店铺未授权或者权限过期！");
            }
            return channel;
        }

        private bool Refresh(SalesChannel channel)
        {
            try
            {
                JObject token = AliOpenApi.Post("param2/1/system.oauth2/getToken/" + channel.AppKey, "grant_type=refresh_token&client_id=" + channel.AppKey +
                    "&client_secret=" + channel.SecretsKey + "&refresh_token=" + channel.RefreshToken);
                Store(channel, token);
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }

        private void Store(SalesChannel channel, JObject token)
        {
            channel.SessionKey = (string)token["access_token"];
            channel.SessionKeyExpires = DateTime.Now.AddSeconds((int)token["expires_in"]);
            if (token["refresh_token"] != null)
            {
                channel.RefreshToken = (string)token["refresh_token"];
                channel.RefreshTokenExpires = DateTime.Now.AddSeconds((int)token["refresh_token_expires_in"]);
            }
            Db.Save(channel, EntityState.Persisted);
        }

        public void GetAccessToken(Guid id, string code)
        {
            SalesChannel channel = ReQuerySalesChannel(id);
            try
            {
                Store(channel, AliOpenApi.Post("http/1/system.oauth2/getToken/" + channel.AppKey, "grant_type=authorization_code&need_refresh_token=true&client_id=" +
                    channel.AppKey + "&client_secret=" + channel.SecretsKey + "&code=" + AliOpenApi.Encode(code)));
            }
            catch (WebException ex)
            {
                throw new NetsharpException("授权失败: " + ex.Message, ex);
            }
        }

        public void RefreshAllSalesChannelAccessToken()
        {
            foreach (SalesChannel channel in Db.Select<SalesChannel>("select * from SalesChannel where RefreshTokenExpires > now()"))
            {
                Refresh(channel);
            }
        }

        public Table<NInventory> QueryOnlineSet(SalesChannel channel)
        {
            return new Table<NInventory>(AliOpenApi.Call(Require(channel), "offer.list", "").Select(o => Inventory((JObject)o)), new string[0]);
        }

        public Set DownLoadInventory(List<string> offerIds, SalesChannel channel)
        {
            Require(channel);
            return new Set().Add(new Table<NInventory>(offerIds.Select(id => Inventory((JObject)AliOpenApi.Call(channel, "offer.get", "offerId=" + AliOpenApi.Encode(id))[0])), new string[0]));
        }

        /// <summary>
        /// 1688 的商品: priceRanges "起批量:价格;..." 成为价格区间 "a-b" (到下一档起批量之前) 与最后一档 "≥a"
        /// </summary>
        private static NInventory Inventory(JObject offer)
        {
            List<string[]> steps = ((string)offer["priceRanges"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Split(':')).OrderBy(s => int.Parse(s[0])).ToList();
            return new NInventory
            {
                OfferId = (string)offer["offerId"],
                Subject = (string)offer["subject"],
                Details = (string)offer["offerDetail"],
                Unit = (string)offer["unit"],
                Amount = (int)offer["amount"],
                IsSkuTradeSupported = (bool)offer["skuTradeSupport"],
                IsSkuOffer = offer["skus"].Any(),
                PriceRanges = steps.Select((s, i) => new NPriceRange
                {
                    Price = decimal.Parse(s[1], CultureInfo.InvariantCulture),
                    Range = i < steps.Count - 1 ? s[0] + "-" + (int.Parse(steps[i + 1][0]) - 1) : "≥" + s[0]
                }).ToList(),
                Skus = offer["skus"].Select(k => new NSku { SpecId = (string)k["specId"], Attributes = (string)k["attributes"], Price = (decimal?)k["price"], Amount = (int)k["amount"] }).ToList()
            };
        }

        public string ModifyOffers(SalesChannel channel, string offerId, string subject, string priceRanges, string amount)
        {
            JObject offer = new JObject { ["offerId"] = long.Parse(offerId), ["subject"] = subject, ["amount"] = int.Parse(amount) };
            if (priceRanges != null)
            {
                offer["priceRanges"] = priceRanges;
            }
            return AliOpenApi.Call(Require(channel), "offer.modify", "offer=" + AliOpenApi.Encode(offer.ToString())).ToString();
        }

        public List<QAlbum> GetAlbumList(SalesChannel channel)
        {
            return AliOpenApi.Call(Require(channel), "ibank.album.list", "albumType=CUSTOM")
                .Select(a => new QAlbum { Id = (long)a["id"], Name = (string)a["name"], ImageCount = (int)a["imageCount"] }).ToList();
        }

        /// <summary>上传到相册, 回答图片的地址</summary>
        public string UploadImage(SalesChannel channel, string albumId, string fileName, byte[] data)
        {
            JArray image = AliOpenApi.Call(Require(channel), "ibank.image.upload", "albumId=" + AliOpenApi.Encode(albumId) + "&name=" +
                AliOpenApi.Encode(System.IO.Path.GetFileName(fileName)) + "&imageBytes=" + AliOpenApi.Encode(Convert.ToBase64String(data)));
            return AliOpenApi.Url + "/" + (string)image[0]["url"];
        }
    }
}
