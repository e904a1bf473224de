/*
 * A test page plus a set of static helpers. Its load handler does no work, and its buttons move
 * text between two inputs through SecurityClass's DES encryption and write a test file. The static
 * methods resolve a host through an HTTP call, probe a TCP port, generate random numeric codes,
 * post form data and read files, and Translate is a plain serializable property bag. SecurityClass
 * rebuilds its shared DES instance with a fixed key and IV on each encrypt or decrypt call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Xml.XPath;
using System.Web.Security;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Security.Cryptography;
using System.Data;
using System.Collections;
using System.Text;
using nest.admin.pages;
using BusinessRules;
using BusinessEntitys;

namespace nest.admin
{
    public partial class WebForm1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            string s1 = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao\" orderby=\"ID desc\" />";
        }




        #region 方法

        /// <summary>
        /// Asks the host's geturl.aspx for a replacement address. A blank answer, an answer longer
        /// than 50 characters or any download error returns the input; otherwise the trimmed answer
        /// is returned, so "a.com" answering " b.com " gives "b.com".
        /// </summary>
        private static object checkurl(string url)
        {
            try
            {
                using (WebClient wb= new WebClient())
                {
                    string newurl = wb.DownloadString("http://" + url + "/geturl.aspx?url=" + url);
                    if (newurl.Length > 50)
                    {
                        throw new Exception("url error");
                    }
                    else if (newurl.Trim().Equals(""))
                    {
                        return url;
                    }
                    else
                    {
                        return newurl.Trim();
                    }
                }
            }
            catch
            {
                return url;
            }
        }

        /// <summary>
        /// True when a TCP connection to the host and port opens; any connection error gives false.
        /// </summary>
        private static bool CheckNet(string hostnmae, int port)
        {
            TcpClient tcp = new TcpClient();
            try
            {
                tcp.Connect(hostnmae, port);
                tcp.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 生成不同号码规则
        /// </summary>
        /// <param name="PromotionChargeCodeNo">3个数字渠道号码</param>
        /// <param name="Count">数量</param>
        /// <returns></returns>
        public static IList<string> CreateChargeCodeNo(string PromotionChargeCodeNo, int Count)
        {
            // Codes are the prefix plus 10 minus its length digits, so a 3-digit prefix gets 7
            // more. A null or empty prefix, or a Count of 0 or less, gives an empty list.
            List<string> ChargeCodeList = new List<string>();
            if (String.IsNullOrEmpty(PromotionChargeCodeNo))
            {
                return ChargeCodeList;
            }

            string Prefix = PromotionChargeCodeNo;
            int usetAlis = 10 - (PromotionChargeCodeNo.Length);//填充的位数
            while (ChargeCodeList.Count < Count)
            {
                //打乱两倍数的填充数字           
                int[] product = new int[usetAlis * 2];
                // Fills 1..2n, where n is the suffix length, and swaps each slot with a randomly
                // chosen one; each swap uses a fresh Random seeded by GetRandomSeed.
                for (int i = 0; i < usetAlis * 2; i++) product[i] = i + 1;
                for (int i = 0; i < usetAlis * 2; i++)
                {
                    var random = new Random(GetRandomSeed());
                    int j = random.Next(usetAlis * 2);
                    int t = product[i];
                    product[i] = product[j];
                    product[j] = t;
                }

                //在打乱的数字里面取前usetAlis个 作为遍历数
                string suffix = "";
                // Appends shuffled numbers until n characters are reached, then truncates: with n
                // = 7 and a shuffle starting 12, 3, 9, 14 the text grows 12, 123, 1239, 123914,
                // and the next number 1 gives 1239141, so prefix 123 yields 1231239141.
                for (int i = 0; suffix.Length < usetAlis; i++)
                {
                    suffix += product[i];
                }

                //再截取使用的长度
                suffix = suffix.Substring(0, usetAlis);
                string newCode = Prefix + suffix;
                // A code already in the list is dropped and the loop tries again, so the list ends
                // with exactly Count distinct codes.
                if (ChargeCodeList.Contains(newCode))
                {
                    continue;
                }
                else
                    ChargeCodeList.Add(Prefix + suffix);

            }
            return ChargeCodeList;
        }

        /// <summary>
        /// 通过 RNGCryptoServiceProvider 产生真正随机数种子 再次函数使用
        /// </summary>
        /// <returns></returns>
        private static int GetRandomSeed()
        {
            // Four bytes from the cryptographic generator read as an Int32, so the seed can be any
            // int, including negative ones.
            byte[] bytes = new byte[4];
            var rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
            rng.GetBytes(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }


        /// <summary>
        /// 向一个页面发queryString
        /// </summary>
        /// <param name="posturl"></param>
        /// <param name="postData"></param>
        public static void PostPage(string posturl, string postData)
        {
            // Sends postData as a UTF-8 form body by POST with a new cookie container and
            // redirects followed; the request goes out at GetResponse, and network errors are not
            // caught.
            Stream outstream = null;
            Stream instream = null;
            StreamReader sr = null;
            HttpWebResponse response = null;
            HttpWebRequest request = null;
            Encoding encoding = System.Text.Encoding.UTF8;
            byte[] data = encoding.GetBytes(postData);

            // 设置参数
            request = WebRequest.Create(posturl) as HttpWebRequest;
            CookieContainer cookieContainer = new CookieContainer();
            request.CookieContainer = cookieContainer;
            request.AllowAutoRedirect = true;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = data.Length;
            outstream = request.GetRequestStream();
            outstream.Write(data, 0, data.Length);
            outstream.Close();
            //发送请求并获取相应回应数据
            response = request.GetResponse() as HttpWebResponse;
            //直到request.GetResponse()程序才开始向目标网页发送Post请求
            instream = response.GetResponseStream();
            sr = new StreamReader(instream, encoding);
        }

        /// <summary>
        /// Returns the whole file decoded with the system default encoding, or an empty string when
        /// it is missing; FileShare.ReadWrite lets it open a file another writer still holds.
        /// </summary>
        public static string ReadFromFile(string file)
        {
            if (File.Exists(file))
            {
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader sr = new StreamReader(fs, System.Text.Encoding.Default))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Post提交页面/POST MS XML over HTTP
        /// </summary>
        /// <param name="postUrl"></param>
        /// <param name="pars"></param>
        /// <returns></returns>
        public static string postMethod(string postUrl, string pars)
        {
            // Posts pars as a UTF-8 form body with a 60-second timeout and the process's default
            // credentials. Errors while writing the request propagate; any error getting or
            // reading the response yields an empty string.
            string toReturn = string.Empty;
            byte[] postData = System.Text.Encoding.UTF8.GetBytes(pars);

            HttpWebRequest postRequest = (HttpWebRequest)WebRequest.Create(postUrl);
            postRequest.ContentType = "application/x-www-form-urlencoded";
            postRequest.Method = "post";
            postRequest.Timeout = 60000;//设置60秒的等待时间
            postRequest.ContentLength = postData.Length;
            postRequest.Credentials = CredentialCache.DefaultCredentials;

            Stream oWriter = postRequest.GetRequestStream();
            oWriter.Write(postData, 0, postData.Length); // 重要：发送POST数据.
            oWriter.Close();

            try
            {
                HttpWebResponse postResponse = (HttpWebResponse)postRequest.GetResponse();
                StreamReader postReader = new StreamReader(postResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                toReturn = postReader.ReadToEnd();
                postReader.Close();
                postResponse.Close(); //关闭请求         
            }
            catch (Exception)
            {
            }

            return toReturn;
        }
        #endregion

        #region 翻译

        /// <summary>
        /// Its properties only store and return their backing fields.
        /// </summary>
        [Serializable]
        public class Translate
        {
            private string url;

            public string Url
            {
                get { return url; }
                set { url = value; }
            }
            private string to;

            public string To
            {
                get { return to; }
                set { to = value; }
            }
            private string tourl;

            public string Tourl
            {
                get { return tourl; }
                set { tourl = value; }
            }
            private bool absoluteurl;

            public bool Absoluteurl
            {
                get { return absoluteurl; }
                set { absoluteurl = value; }
            }
            private string id;

            public string Id
            {
                get { return id; }
                set { id = value; }
            }
            private string siteid;

            public string Siteid
            {
                get { return siteid; }
                set { siteid = value; }
            }
            private string ipid;

            public string Ipid
            {
                get { return ipid; }
                set { ipid = value; }
            }
            private string cmsurl;

            public string Cmsurl
            {
                get { return cmsurl; }
                set { cmsurl = value; }
            }
            private string cid;

            public string Cid
            {
                get { return cid; }
                set { cid = value; }
            }

        }

        #endregion



        protected void btn2_Click(object sender, EventArgs e)
        {
            // Encrypts the first box into Base64 text in the second box.
            txt2.Value = SecurityClass.EncryptString(txt1.Value);
        }

        protected void btn1_Click(object sender, EventArgs e)
        {
            // Spaces go back to '+' before Base64 decoding, since a '+' that passed through URL
            // decoding arrives as a space.
            txt1.Value =SecurityClass.DecryptString(txt2.Value.Replace(" ", "+"));
        }

        protected void btnTest_Click(object sender, EventArgs e)
        {
            CGenerate.WriteToFile("test",Server.MapPath("/")+"test.txt");
        }

       
        protected void Button1_Click(object sender, EventArgs e)
        {
        }
    }

    /// <summary> 
    /// AES  DES算法 
    /// </summary> 
    public class SecurityClass
    {
        /// <summary>
        /// 初始化向量
        /// </summary>
        private static string txtIV = "Pl7Zftn1dvQ=";
        /// <summary>
        /// 密钥
        /// </summary>
        private static string txtKey = "UExBQ0VIT0w=";

        /// <summary>
        /// Replaced by a new DES instance on every encrypt or decrypt call; btnKeyGen must run
        /// before btnIVGen, since it creates the instance the IV is set on.
        /// </summary>
        private static SymmetricAlgorithm mCSP;

        private static void btnIVGen()
        {
            byte[] IV = Convert.FromBase64String(txtIV);
            mCSP.IV = IV;
        }

        /// <summary>
        /// The Base64 key and IV must decode to 8 bytes, the DES key and block size, or setting
        /// them throws.
        /// </summary>
        private static void btnKeyGen()
        {
            mCSP = SetEnc();
            byte[] Key = Convert.FromBase64String(txtKey);
            mCSP.Key = Key;
        }

        /// <summary>
        /// Base64-decodes the input, writes it through a DES decryptor into memory and reads the
        /// result as UTF-8; padding is checked and removed in FlushFinalBlock, so padding errors
        /// surface there.
        /// </summary>
        public static string DecryptString(string Value)
        {
            btnKeyGen();
            btnIVGen();
            ICryptoTransform ct;
            MemoryStream ms;
            CryptoStream cs;
            byte[] byt;
            ct = mCSP.CreateDecryptor(mCSP.Key, mCSP.IV);
            byt = Convert.FromBase64String(Value);
            ms = new MemoryStream();
            cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(byt, 0, byt.Length);
            cs.FlushFinalBlock();
            cs.Close();
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// UTF-8 bytes go through the DES encryptor and the padded result comes back as Base64;
        /// even an empty string yields one 8-byte block, 12 Base64 characters.
        /// </summary>
        public static string EncryptString(string Value)
        {
            btnKeyGen();
            btnIVGen();
            ICryptoTransform ct;
            MemoryStream ms;
            CryptoStream cs;
            byte[] byt;
            ct = mCSP.CreateEncryptor(mCSP.Key, mCSP.IV);
            byt = Encoding.UTF8.GetBytes(Value);
            ms = new MemoryStream();
            cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(byt, 0, byt.Length);
            cs.FlushFinalBlock();
            cs.Close();
            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// MD5 32位加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string MD5Encrypt(string str)
        {
            // The 16-byte MD5 hash of the UTF-8 text as 32 uppercase hex digits, with
            // BitConverter's dashes removed.
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

            return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str))).Replace("-", string.Empty);
        }

        private static System.Security.Cryptography.SymmetricAlgorithm SetEnc()
        {
            return new System.Security.Cryptography.DESCryptoServiceProvider();
        }
    }
}
