/*
 * Stand-in for the Common library (class Common.Common): written from the project's callers.
 *  - GetPageNum(table, grid, pageSize): the page count text shown after the record count of a list
 *    (TKey/tTaglist: "总共N条" + GetPageNum(dt, GridView, 15)).
 *  - RSAEncrypt(xmlPublicKey, text): RSA (PKCS#1 v1.5) encryption of the UTF-8 text with the public key
 *    given in .NET XML form (<RSAKeyValue>), answered as Base64 (ZH400/Mechanism).
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Web.UI.WebControls;

namespace Common
{
    public class Common
    {
        /// <summary>
        /// 分页信息: 按每页 pageSize 条计算的总页数与表格的当前页
        /// </summary>
        public static string GetPageNum(DataTable dt, GridView gv, int pageSize)
        {
            int count = dt == null ? 0 : dt.Rows.Count;
            int pages = pageSize > 0 ? Math.Max(1, (count + pageSize - 1) / pageSize) : 1;
            return "，共" + pages + "页，当前第" + (gv.PageIndex + 1) + "页";
        }

        /// <summary>
        /// RSA 公钥加密, 结果为 Base64
        /// </summary>
        public static string RSAEncrypt(string xmlPublicKey, string content)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(xmlPublicKey);
                byte[] data = rsa.Encrypt(Encoding.UTF8.GetBytes(content ?? string.Empty), false);
                return Convert.ToBase64String(data);
            }
        }
    }
}
