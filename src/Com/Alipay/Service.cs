/*
 * Builds a self-submitting HTML form for the Alipay direct-pay gateway. The caller's order
 * parameters get the fixed merchant settings from Config, and blank values and existing sign
 * fields are dropped. The rest are joined in ordinal key order and MD5-signed with the merchant
 * key, and every signed pair becomes a hidden input.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Com.Alipay
{
    /// <summary>
    /// 类名：Service
    /// 功能：支付宝接口: 组装请求参数, 用商户的 Key 做 MD5 签名, 生成提交到支付宝网关的表单
    /// </summary>
    public class Service
    {
        //支付宝网关地址
        private static readonly string GATEWAY = Config.Transport + "://mapi.alipay.com/gateway.do?";

        /// <summary>
        /// 即时到账交易接口: 返回自动提交到支付宝网关的 HTML 表单
        /// </summary>
        /// <param name="sParaTemp">订单参数</param>
        public string Create_direct_pay_by_user(SortedDictionary<string, string> sParaTemp)
        {
            //增加基本配置
            sParaTemp.Add("service", "create_direct_pay_by_user");
            // The caller's dictionary must not already hold service, partner or the other keys
            // added here, since SortedDictionary.Add throws ArgumentException on a duplicate key.
            sParaTemp.Add("partner", Config.Partner);
            sParaTemp.Add("seller_email", Config.Seller_email);
            sParaTemp.Add("return_url", Config.Return_url);
            sParaTemp.Add("notify_url", Config.Notify_url);
            sParaTemp.Add("_input_charset", Config.Input_charset);

            return BuildFormHtml(sParaTemp, "get", "确认");
        }

        /// <summary>
        /// 除去空值和签名参数, 按参数名的字符顺序排列后签名, 生成表单
        /// </summary>
        private static string BuildFormHtml(SortedDictionary<string, string> sParaTemp, string method, string buttonValue)
        {
            // Ordinal order sorts by character code: uppercase keys come before _input_charset,
            // which comes before body. The signed string and the form both follow this order.
            SortedDictionary<string, string> sPara = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (KeyValuePair<string, string> temp in sParaTemp)
            {
                // Null or empty values are left out of both the signature and the form, and sign
                // and sign_type are dropped in any case.
                if (!string.IsNullOrEmpty(temp.Value) && temp.Key.ToLower() != "sign" && temp.Key.ToLower() != "sign_type")
                {
                    sPara.Add(temp.Key, temp.Value);
                }
            }

            //把参数拼成“参数=参数值&参数=参数值”的字符串后签名
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> temp in sPara)
            {
                pairs.Add(temp.Key + "=" + temp.Value);
            }
            // Values are joined raw, e.g. "a=1&b=2", without URL encoding.
            string mysign = Db_AlipayMD5.Sign(string.Join("&", pairs.ToArray()), Config.Key, Config.Input_charset);
            sPara.Add("sign", mysign);
            sPara.Add("sign_type", Config.Sign_type);

            StringBuilder sbHtml = new StringBuilder();
            sbHtml.Append("<form id='alipaysubmit' name='alipaysubmit' action='" + GATEWAY + "_input_charset=" + Config.Input_charset + "' method='" + method + "'>");
            foreach (KeyValuePair<string, string> temp in sPara)
            {
                sbHtml.Append("<input type='hidden' name='" + temp.Key + "' value='" + HttpUtility.HtmlAttributeEncode(temp.Value) + "'/>");
            }
            sbHtml.Append("<input type='submit' value='" + buttonValue + "'/></form>");
            // Submits on load; the button is only used when the script does not run.
            sbHtml.Append("<script>document.forms['alipaysubmit'].submit();</script>");
            return sbHtml.ToString();
        }
    }
}
