/*
 * Routes the posted "method" value to one AliXmlEntity instance, which checks or saves the app key
 * and token and syncs selected data. Each branch only sets the result string, and the handler
 * writes that string once at the end, as plain text.
 */
using System.Web;
using System.Data.OleDb;
using EAD.Framework;
namespace nest.admin.pages.ashx
{
    public class SyncDataToAli : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            // Fields are read through Text.Post. An unknown or missing method matches no case, so
            // the response is an empty string.
            string method = Text.Post("method");
            string result = string.Empty;
            AliXmlEntity aliEntity = new AliXmlEntity();
            switch (method)
            {
                case "checkappkey":   //检查appkey
                    {
                        // Returns the currently stored key pair as a one-element JSON array, built
                        // by string concatenation.
                        result = "[{\"AppKey\":\"" + aliEntity.AppKey + "\",\"SecretKey\":\"" + aliEntity.SecretKey + "\"}]";
                    }
                    break;
                case "saveappkey"://保存appkey
                    {
                        result = aliEntity.SaveAppkey(Text.Post("appkey"), Text.Post("secretkey"));
                    }
                    break;
                case "checktoken":  //检查token
                    {
                        // The request's host and port, from Url.Authority, are passed along with
                        // the token check, token save and sync calls.
                        result = aliEntity.CheckToken(Text.Post("ids"), context.Request.Url.Authority);
                    }
                    break;
                case "savetoken"://保存token
                    {
                        result = aliEntity.SaveTokenByCode(Text.Post("code"), context.Request.Url.Authority);
                    }
                    break;
                case "syncdatatoali":    //同步数据
                    {
                        result = aliEntity.SyncData(Text.Post("ids"), context.Request.Url.Authority, Text.Post("categoryId"));
                    }
                    break;
            }
            context.Response.Write(result);
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
