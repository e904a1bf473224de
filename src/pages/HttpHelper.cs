/*
 * Wraps HttpWebRequest for simple text exchanges. HttpGet appends a query string and reads the
 * UTF-8 reply. HttpPost sends UTF-8 form data with a fresh cookie jar and follows redirects.
 * GetPage issues a GET with a caller-supplied CookieContainer, so cookies persist across calls.
 * Each returns the whole response body as a string.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Web;

namespace nest.admin.pages
{
    public class HttpHelper
    {
        public static string HttpGet(string Url,string postDataStr)
        {
            // A question mark is inserted only when postDataStr is not empty, so ("page", "x=1")
            // requests "page?x=1" and ("page", "") requests "page". The query text must already be
            // URL-encoded.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create
            (Url + (postDataStr == "" ? "" : "?") + postDataStr);
            request.Method = "GET";
            request.ContentType = "text/html;charset=UTF-8";

            // GetResponse throws a WebException for error statuses, and nothing here catches it.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();

            return retString;
        }

        public static string HttpPost(string posturl, string postData)
        {
            Stream outstream = null;
            Stream instream = null;
            StreamReader sr = null;
            HttpWebResponse response = null;
            HttpWebRequest request = null;
            Encoding encoding = Encoding.UTF8;
            byte[] data = encoding.GetBytes(postData);
            // 准备请求...
            // 设置参数
            request = WebRequest.Create(posturl) as HttpWebRequest;
            CookieContainer cookieContainer = new CookieContainer();
            request.CookieContainer = cookieContainer;
            request.AllowAutoRedirect = true;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // The length is the UTF-8 byte count rather than the character count. For example,
            // "a=中" has 3 characters but 5 bytes.
            request.ContentLength = data.Length;
            outstream = request.GetRequestStream();
            outstream.Write(data, 0, data.Length);
            outstream.Close();
            // Only the response step is guarded. A failure there returns the exception message in
            // place of a body, while failures while writing the request above still throw.
            try
            {
                //发送请求并获取相应回应数据
                response = request.GetResponse() as HttpWebResponse;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            instream = response.GetResponseStream();
            sr = new StreamReader(instream, encoding);
            //返回结果网页（html）代码
            return sr.ReadToEnd();
        }

        public static string GetPage(string geturl, CookieContainer cookieContainer)
        {
            Stream instream = null;
            StreamReader sr = null;
            HttpWebResponse response = null;
            HttpWebRequest request = null;
            Encoding encoding = Encoding.UTF8;
            request = WebRequest.Create(geturl) as HttpWebRequest;
            // Cookies already in the container are sent, and cookies set by the response are
            // stored back into it for the next call.
            request.CookieContainer = cookieContainer;
            request.AllowAutoRedirect = true;
            request.Method = "GET";
            request.ContentType = "application/x-www-form-urlencoded";
            response = request.GetResponse() as HttpWebResponse;
            instream = response.GetResponseStream();
            sr = new StreamReader(instream, encoding);
            return sr.ReadToEnd();

        }

    }

}
