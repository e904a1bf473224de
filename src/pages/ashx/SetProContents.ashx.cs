/*
 * Handles two admin requests, chosen by the "flag" value. "setprocontents" writes the raw "type"
 * value into pages/seo/ProPathEdit.txt, the switch ProductEdit reads to decide whether product
 * aliases are generated. "CheckMGKeyWords" runs the posted content through
 * ToolHelper.ExistMGKeyWord and answers with a small JSON status object.
 */
using System;
using System.IO;
using System.Web;
using helper = FunctionTool.ToolHelper;
namespace nest.admin.pages.ashx
{
    /// <summary>
    /// SetProContents 的摘要说明
    /// </summary>
    public class SetProContents : IHttpHandler
    {
        /// <summary>
        /// The helper is created per handler instance, which means once per request because
        /// IsReusable is false.
        /// </summary>
        helper t_helper = new helper();
       
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string flag = context.Request["flag"];//接收传递过来的参数化
            switch (flag)
            {
                case "setprocontents":
                    string proContents = context.Request["type"];
                    //保存路径配置
                    string path = HttpContext.Current.Server.MapPath("~/pages/seo/ProPathEdit.txt");
                    try
                    {
                        // A missing "type" value writes nothing, which leaves an empty file and
                        // turns alias generation off in GetContents.
                        WriteToFile(proContents, path);
                        context.Response.Write("true");
                    }
                    catch (Exception ex)
                    {
                        context.Response.Write("false");
                    }
                    break;
                case "CheckMGKeyWords":
                    {
                        context.Response.Write(CheckMGKeyWords(context));
                    }
                    break;
            }
        }

        public string CheckMGKeyWords(HttpContext context)
        {
            //status,message
            string format = "{{\"status\":\"{0}\",\"info\":\"{1}\"}}";
            string content = context.Request["content"];
            content = HttpUtility.UrlDecode(content);
            string outWorld = "";
            // outWorld is filled by ExistMGKeyWord through ref and placed unchanged into the info
            // field.
            if (t_helper.ExistMGKeyWord(content, ref outWorld))
            {
                return string.Format(format, new string[] { "error", outWorld });
            }
            else
            {
                return string.Format(format, new string[] { "ok", "" });
            }

        }

        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="content"></param>
        /// <param name="file"></param>
        public static void WriteToFile(string content, string file)
        {
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir))
            {
                // The directory is created first so that writing to a fresh site does not fail on
                // a missing seo folder.
                Directory.CreateDirectory(dir);
            }
            // Passing false overwrites rather than appends, and Encoding.Default matches the
            // reader in ProductEdit.GetContents.
            using (StreamWriter writer = new StreamWriter(file, false, System.Text.Encoding.Default))
            {
                writer.Write(content);
            }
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
