/*
 * Stand-in for the PurchaseData.SDK billing library: the payment settings that the vendor's billing
 * server keeps for a paid, licensed site (company CID and serial number).
 *  - PaymentClass.GetPaymentInfo(): Alipay direct pay (PartnerID, AliKey, SellerEmail)
 *  - AliDbPaymentClass.GetPaymentInfo(): Alipay guarantee pay (db_PartnerId, db_AliKey, db_sellerEmail)
 * The billing server is not here. The stand-in asks it where the SDK has it, at BillingServer on this
 * machine, where nothing of the project listens: it then answers an empty table (unpaid, no
 * merchant credentials). A test can play the billing server there for as long as it runs.
 */
using System;
using System.Data;
using System.Net;
using System.Web;
using Newtonsoft.Json;

namespace PurchaseData.SDK
{
    internal static class Billing
    {
        public const string BillingServer = "http://127.0.0.1:8095/payment/";

        /// <summary>
        /// 计费服务器的回答: JSON 行数组 (列名即字段名); 没有回答、出错或未付费时为空表
        /// </summary>
        public static DataTable Ask(string kind, string cid, string xuLieHao)
        {
            string url = BillingServer + kind + "?cid=" + HttpUtility.UrlEncode(cid) + "&xlh=" + HttpUtility.UrlEncode(xuLieHao);
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 5000;
                using (WebResponse response = request.GetResponse())
                using (System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream()))
                {
                    return JsonConvert.DeserializeObject<DataTable>(reader.ReadToEnd()) ?? new DataTable();
                }
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }
    }

    /// <summary>一个站点 (CID 与序列号) 的一种支付设置</summary>
    public abstract class PaymentInfoBase
    {
        private readonly string kind;
        private readonly string cid;
        private readonly string xuLieHao;

        protected PaymentInfoBase(string kind, string CID, string XuLieHao)
        {
            this.kind = kind;
            cid = CID;
            xuLieHao = XuLieHao;
        }

        public DataTable GetPaymentInfo()
        {
            return Billing.Ask(kind, cid, xuLieHao);
        }
    }

    public class PaymentClass : PaymentInfoBase
    {
        public PaymentClass(string CID, string XuLieHao) : base("alipay", CID, XuLieHao)
        {
        }
    }

    public class AliDbPaymentClass : PaymentInfoBase
    {
        public AliDbPaymentClass(string CID, string XuLieHao) : base("alipaydb", CID, XuLieHao)
        {
        }
    }
}
