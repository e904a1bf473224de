/*
 * Signs a parameter string for Alipay-style MD5 checks by appending the key, hashing the bytes in
 * the given charset and writing the hash as lowercase hex. Verify recomputes the signature through
 * Sign and compares it with the supplied one.
 */
using System.Security.Cryptography;
using System.Text;

namespace Com.Alipay
{
    /// <summary>
    /// 支付宝MD5签名
    /// </summary>
    public sealed class Db_AlipayMD5
    {
        /// <summary>
        /// 签名字符串
        /// </summary>
        public static string Sign(string prestr, string key, string _input_charset)
        {
            prestr += key;
            StringBuilder sb = new StringBuilder(32);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(Encoding.GetEncoding(_input_charset).GetBytes(prestr));
            for (int i = 0; i < hash.Length; i++)
            {
                // Each byte is padded to two hex digits, so 0x0A becomes "0a" and the 16-byte hash
                // always gives 32 characters.
                sb.Append(hash[i].ToString("x").PadLeft(2, '0'));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 验证签名
        /// </summary>
        public static bool Verify(string prestr, string sign, string key, string _input_charset)
        {
            string mysign = Sign(prestr, key, _input_charset);
            // The comparison is ordinal and case-sensitive, so an uppercase hex signature does not
            // match.
            if (mysign == sign)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
