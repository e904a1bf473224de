/*
 * Holds a second set of Alipay credentials, which the static constructor loads once from the
 * newest Company row. The row's CID and Xuleihao go to AliDbPaymentClass, and the db_-prefixed
 * columns of the first returned row fill partner, key and seller email. Charset and signature type
 * are fixed at gbk and MD5.
 */
using System.Data;

namespace Com.Alipay
{
    /// <summary>
    /// 类名：Db_Config
    /// 功能：基础配置类
    /// </summary>
    public class Db_Config
    {
        #region 字段

        //商户的ID
        private static string partner = "";

        //安全检验码
        private static string key = "";

        //字符编码格式。
        //目前支持 gbk 或 utf-8。
        private static string input_charset = "";

        //签名方式
        //目前支持 MD5、RSA。
        private static string sign_type = "";

        //签约支付宝账号或卖家支付宝帐户
        private static string seller_email = "";

        #endregion

        /// <summary>
        /// Runs on first use of the class and does not touch HttpContext. With no Company row,
        /// Rows[0] throws, and the class is then unusable through TypeInitializationException.
        /// </summary>
        static Db_Config()
        {

            string sqlcom = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao,CompanyName\" orderby=\"ID desc\" />";
            DataSet ds = (DataSet)BusinessRules.CFactory.CGetData(sqlcom);
            string CID = ds.Tables[0].Rows[0]["CID"].ToString();
            string XuLieHao = ds.Tables[0].Rows[0]["Xuleihao"].ToString();
            PurchaseData.SDK.AliDbPaymentClass cPayClass = new PurchaseData.SDK.AliDbPaymentClass(CID, XuLieHao);
            DataTable dta = cPayClass.GetPaymentInfo();
            // With no payment row, the three credential fields stay empty strings.
            if (dta.Rows.Count > 0)
            {
                partner = dta.Rows[0]["db_PartnerId"].ToString();
                key = dta.Rows[0]["db_AliKey"].ToString();
                seller_email = dta.Rows[0]["db_sellerEmail"].ToString();
            }

            //字符编码格式 目前支持 gbk 或 utf-8
            input_charset = "gbk";

            //签名方式 不需修改
            sign_type = "MD5";
        }

        /// <summary>
        /// 获取或设置商家的Partner ID。
        /// </summary>
        public static string Partner
        {
            get { return partner; }
            set { partner = value; }
        }

        /// <summary>
        /// 获取或设置商家支付Key。
        /// </summary>
        public static string Key
        {
            get { return key; }
            set { key = value; }
        }

        /// <summary>
        /// 获取字符编码格式。
        /// </summary>
        public static string Input_charset
        {
            get { return input_charset; }
        }

        /// <summary>
        /// 获取签名方式。
        /// </summary>
        public static string Sign_type
        {
            get { return sign_type; }
        }

        /// <summary>
        /// 获取签约支付宝账号或卖家支付宝帐户。
        /// </summary>
        public static string Seller_Email
        {
            // Read-only, while Partner and Key have setters.
            get { return seller_email; }
        }
    }
}
