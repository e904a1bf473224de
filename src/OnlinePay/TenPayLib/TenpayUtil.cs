/*
 * Static helpers for building payment gateway requests: URL encoding and decoding in a chosen
 * charset, a seconds-since-1970 timestamp, and a fixed-length decimal nonce. The methods are
 * independent and share no state. Encoding and decoding fall back to GB2312 when the named charset
 * cannot be resolved.
 */
using System;
using System.Web;

namespace nest.admin.OnlinePay.TenPayLib
{
    /// <summary>
    /// TenpayUtil 的摘要说明
    /// </summary>
    public class TenpayUtil
    {
        public TenpayUtil()
        {
        }

        /**
        * URL编码方法，编码格式可选，用在获取调用API的URL链接
        */
        public static string UrlEncode(string instr,string charset)
        {
            // Null, empty or whitespace-only input yields an empty string rather than an encoded
            // form of the spaces.
            if (instr == null || instr.Trim() == "")
                return "";
            else
            {
                string res;
                try
                {
                    res = System.Web.HttpUtility.UrlEncode(instr, System.Text.Encoding.GetEncoding(charset));
                }
                catch(Exception ex) 
                { 
                    res = System.Web.HttpUtility.UrlEncode(instr, System.Text.Encoding.GetEncoding("GB2312"));
                }
                return res;
            }
        }

        /**
         *URL解码方法，解码格式可选，用在获取支付系统返回的URL值
        */
        public static string UrlDecode(string instr, string charset)
        {
            if (instr == null || instr.Trim() == "")
                return "";
            else
            {
                string res;
                try
                {
                    res = System.Web.HttpUtility.UrlDecode(instr, System.Text.Encoding.GetEncoding(charset));
                }
                catch(Exception ex) 
                { 
                    res = System.Web.HttpUtility.UrlDecode(instr, System.Text.Encoding.GetEncoding("GB2312"));
                }
                return res;
            }
        }

        /**
         * 获取Unix时间，用于请求的time_stamp字段
         */
        public static uint UnixStamp()
        {
            // Subtracts 1970-01-01, converted to local time, from the local clock;
            // Convert.ToUInt32 rounds the fractional seconds to a whole number.
            return Convert.ToUInt32( (DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds);
        }


        /**
         * 生成随机数，用于请求的nonce_str字段
         */

        public static string BuildRandomStr(int length)
        {
            byte[] randomBytes = new byte[4];
            using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rng.GetBytes(randomBytes);
            }
            // Masking off the sign bit gives a value from 0 to 2147483647, so the number has
            // between one and ten digits.
            int num = BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;

            string str = num.ToString();

            // For length 8, 1234567890 is cut to its leading digits "12345678", and 123 is
            // left-padded to "00000123"; a string of equal length passes unchanged.
            if (str.Length > length)
            {
                str = str.Substring(0, length);

            }
            else if (str.Length < length)
            {
                int n = length - str.Length;
                while (n > 0)
                {
                    str = str.Insert(0, "0");
                    n--;
                }
            }
            return str;
        }

    }
}
