/*
 * Holds the Alipay merchant settings as static values that the static constructor loads once. It
 * reads the newest Company row through CFactory and passes its CID and Xuleihao to PaymentClass.
 * It then copies partner ID, key and seller email from the first payment row. The return URL is
 * built from the host of the current HTTP request; charset, signature type and transport are fixed
 * values. Only Partner, Key and Seller_email can be overwritten at run time.
 */
using System.Data;

namespace Com.Alipay
{
    /// <summary>
    /// 类名：Config
    /// 功能：基础配置类
    /// 详细：设置帐户有关信息及返回路径
    /// </summary>
    internal class Config
    {
        #region 字段

        //商户的ID
        private static string partner = "";

        //商家支付Key
        private static string key = "";

        //签约支付宝账号或卖家支付宝帐户
        private static string seller_email = "";

        //商家服务同步通知路径
        private static string return_url = "";

        //商家服务异步通知路径
        private static string notify_url = "";

        //字符编码格式
        private static string input_charset = "";

        //签名方式
        private static string sign_type = "";

        //访问模式
        private static string transport = "";
        #endregion

        /// <summary>
        /// Runs once, on first use of any member of Config. It needs at least one Company row and a
        /// live HttpContext. If it throws, the runtime raises TypeInitializationException on that
        /// access and on every later access to the class.
        /// </summary>
        static Config()
        {
            string sqlcom = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao,CompanyName\" orderby=\"ID desc\" />";
            DataSet ds = (DataSet)BusinessRules.CFactory.CGetData(sqlcom);
            string CID = ds.Tables[0].Rows[0]["CID"].ToString();
            string XuLieHao = ds.Tables[0].Rows[0]["Xuleihao"].ToString();
            PurchaseData.SDK.PaymentClass cPayClass = new PurchaseData.SDK.PaymentClass(CID, XuLieHao);
            DataTable dta = cPayClass.GetPaymentInfo();
            // With no payment row, partner, key and seller email stay empty strings.
            if (dta.Rows.Count > 0)
            {
                partner = dta.Rows[0]["PartnerID"].ToString();
                key = dta.Rows[0]["AliKey"].ToString();
                seller_email = dta.Rows[0]["SellerEmail"].ToString();
            }

            //商家的域名
            string host=System.Web.HttpContext.Current.Request.Url.Host;
            if(host!="localhost")
            {
                return_url = "http://" + host + "/Order/AliPayFinished.aspx";
            }
            else
            {
                host = System.Web.HttpContext.Current.Request.Url.Authority;
                return_url = "http://" + host + "/Order/AliPayFinished.aspx";
            }
            

            //异步通知url
            notify_url = "http://www.xxx.com/create_direct_pay_by_user_vs2005_gb/notify_url.aspx";

            //字符编码格式 目前支持 gbk 或 utf-8
            input_charset = "gbk";

            //签名方式 不需修改
            sign_type = "MD5";

            //访问模式,根据自己的服务器是否支持ssl访问，若支持请改成https;若不支持请改成http
            transport = "https";
        }

        #region 属性
        /// <summary>
        /// 获取或设置合作者身份ID
        /// </summary>
        public static string Partner
        {
            get { return partner; }
            set { partner = value; }
        }

        /// <summary>
        /// 获取或设置商户交易安全检验码
        /// </summary>
        public static string Key
        {
            get { return key; }
            set { key = value; }
        }

        /// <summary>
        /// 获取或设置签约支付宝账号或卖家支付宝帐户
        /// </summary>
        public static string Seller_email
        {
            get { return seller_email; }
            set { seller_email = value; }
        }

        /// <summary>
        /// 获取页面跳转同步通知页面路径
        /// </summary>
        public static string Return_url
        {
            get { return return_url; }
        }

        /// <summary>
        /// 获取服务器异步通知页面路径
        /// </summary>
        public static string Notify_url
        {
            get { return notify_url; }
        }

        /// <summary>
        /// 获取字符编码格式
        /// </summary>
        public static string Input_charset
        {
            get { return input_charset; }
        }

        /// <summary>
        /// 获取签名方式
        /// </summary>
        public static string Sign_type
        {
            get { return sign_type; }
        }

        /// <summary>
        /// 访问模式
        /// </summary>
        public static string Transport
        {
            get { return transport; }
        }


        #endregion
    }
}
