/*
 * Builds an Alipay direct-payment request from the order code and total amount in the query, and
 * returns the service's output wrapped in a JSONP call. Every other parameter is a fixed text or
 * an empty string. The parameters go into a key-sorted dictionary that
 * Com.Alipay.Service.Create_direct_pay_by_user turns into the HTML it returns. That HTML is
 * URL-encoded so it fits inside a JSON string value.
 */
using System;
using System.Web;
using System.Collections.Generic;
using Com.Alipay;

namespace nest.admin.ashx
{
    /// <summary>
    /// AliPay 的摘要说明
    /// </summary>
    public class AliPay : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            // The callback name is kept only if ValideLogin.IsCallbackName accepts it. Otherwise
            // it is blanked, and the response is just the parenthesized JSON.
            string jsoncallback = (HttpContext.Current.Request["jsoncallback"] ?? "").Trim();
            if (!ValideLogin.IsCallbackName(jsoncallback))
            {
                jsoncallback = string.Empty;
            }
           
            //在对请求的参数进行校验后，组装用于请求支付宝的参数集合

            string out_trade_no = context.Request["ordercode"];                          //请与贵网站订单系统中的唯一订单号匹配
            string subject = "在线支付";                                    //订单名称，显示在支付宝收银台里的“商品名称”里，显示在交易详情里的“商品名称”
            string body = "在线支付商品";                                    //订单描述、订单详细、订单备注，显示在支付宝收银台里的“商品描述”里
            // Passed through exactly as received; this handler does no format or range check on
            // the amount.
            string total_fee = context.Request["totalje"];                             //订单总金额，显示在支付宝收银台里的“应付总额”里

            string paymethod = "";                                          //默认支付方式，四个值可选：bankPay(网银); cartoon(卡通); directPay(余额); CASH(网点支付)
            string defaultbank = "";                                        //默认网银代号，代号列表见http://club.alipay.com/read.php?tid=8681379
            string anti_phishing_key = "";                                  //防钓鱼时间戳
            string exter_invoke_ip = "";                                    //获取客户端的IP地址，建议：编写获取客户端IP地址的程序
            string extra_common_param = "";                                 //公用回传参数，如果请求时传递了该参数，则返回给商户时会回传该参数
            string buyer_email = "";
            string show_url = "http://www.shop.example/buy/index.html";                      //商品展示地址，需以http://开头的完整路径，例如：http://www.商户网址.com/myorder.html
            //注意：
            //以上参数是防钓鱼防纂改的重要安全信息。在传递数据给支付宝时，一定要将如下字母全部小写。
            //exter_invoke_ip,  show_url,  out_trade_no

            //分润(若要使用，请按照注释要求的格式赋值)
            string royalty_type = "";                                       //提成类型，该值为固定值：10，不需要修改
            string royalty_parameters = "";                                 //提成信息集，与需要结合商户网站自身情况动态获取每笔交易的各分润收款账号、各分润金额、各分润说明。最多只能设置10条
            //注意：
            //与需要结合商户网站自身情况动态获取每笔交易的各分润收款账号、各分润金额、各分润说明。最多只能设置10条
            //各分润金额的总和须小于等于total_fee
            //提成信息集格式为：收款方Email_1^金额1^备注1|收款方Email_2^金额2^备注2
            //如：test1@alipay.com^0.01^分润备注一|test2@alipay.com^0.01^分润备注二

            //把请求参数打包成数组
            SortedDictionary<string, string> sParaTemp = new SortedDictionary<string, string>();
            // SortedDictionary keeps the parameters ordered by key whatever the insertion order.
            // Add throws on a repeated key, so each name may appear only once.
            sParaTemp.Add("payment_type", "1");
            sParaTemp.Add("show_url", show_url);
            sParaTemp.Add("out_trade_no", out_trade_no);
            sParaTemp.Add("subject", subject);
            sParaTemp.Add("body", body);
            sParaTemp.Add("total_fee", total_fee);
            sParaTemp.Add("paymethod", paymethod);
            sParaTemp.Add("defaultbank", defaultbank);
            sParaTemp.Add("anti_phishing_key", anti_phishing_key);
            sParaTemp.Add("exter_invoke_ip", exter_invoke_ip);
            sParaTemp.Add("extra_common_param", extra_common_param);
            sParaTemp.Add("buyer_email", buyer_email);
            sParaTemp.Add("royalty_type", royalty_type);
            sParaTemp.Add("royalty_parameters", royalty_parameters);


            Com.Alipay.Service alipayService = new Com.Alipay.Service();
            string html = alipayService.Create_direct_pay_by_user(sParaTemp);

            // UrlEncode turns quotes, newlines and angle brackets in the HTML into escapes, so
            // they cannot end the JSON string early; the client has to URL-decode retValue.
            context.Response.Write(jsoncallback + "({\"retValue\":\"" + HttpUtility.UrlEncode(html) + "\"})");
        }

        /// <summary>
        /// False makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
