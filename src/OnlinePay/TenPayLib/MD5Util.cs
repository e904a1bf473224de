/*
 * Computes the MD5 digest of a string and returns it as uppercase hexadecimal. The string is first
 * encoded with a charset the caller names, and the class holds no state.
 */
using System;
using System.Web;

namespace nest.admin.OnlinePay.TenPayLib
{
    /// <summary>
    /// MD5Util 的摘要说明
    /// </summary>
    public class MD5Util
    {
        public MD5Util()
        {
        }

       

        /**
        *获取大写的MD5签名结果
        */
        public static string GetMD5(string encypStr, string charset)
        {
            string retStr;
            System.Security.Cryptography.MD5CryptoServiceProvider m5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

            //创建md5对象
            byte[] inputBye;
            byte[] outputBye;

            //使用指定编码方式把字符串转化为字节数组，失败时使用GB2312．
            try
            {
                // An unknown charset name makes GetEncoding throw, and any exception here falls
                // back to GB2312.
                inputBye = System.Text.Encoding.GetEncoding(charset).GetBytes(encypStr);
            }
            catch (Exception ex)
            {
                inputBye = System.Text.Encoding.GetEncoding("GB2312").GetBytes(encypStr);
            }
            outputBye = m5.ComputeHash(inputBye);

            // BitConverter yields dash-separated pairs; removing the dashes leaves 32 hex digits.
            retStr = System.BitConverter.ToString(outputBye);
            retStr = retStr.Replace("-", "").ToUpper();
            return retStr;
        }

    }
}
