/*
 * Accepts one uploaded file, whose form field is named by the "name" request value, and forwards
 * its bytes to a remote web service for storage. It answers with short status strings: ToBig,
 * ToSmall, Error, or the text the service returns. The file gets a new GUID name with its original
 * extension and is stored under a folder for the current date.
 */
using System;
using System.Web;
using System.IO;
using nest.admin.Comm;

namespace nest.admin.ashx
{
    /// <summary>
    /// CrossOriginUploadFile 的摘要说明
    /// </summary>
    public class CrossOriginUploadFile : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            try
            {
                //文件域的名字，与表单保持一致
                string filedName = context.Request["name"];

                // If no file arrives under that field name, imgFile is null, and the resulting
                // exception makes the catch answer Error.
                HttpPostedFile imgFile = context.Request.Files[filedName];

                //文件路径
                string filepath = "";
                string result = "";
                // Size checks run before the extension check, and anything over 4096000 bytes is
                // rejected.
                if (imgFile.ContentLength > 4096000)
                {
                    context.Response.Write("ToBig");
                    return;
                }
                if (imgFile.ContentLength == 0)
                {
                    context.Response.Write("ToSmall");
                    return;
                }

                if (imgFile.ContentLength > 0)
                {
                    // The extension is taken from the last dot. A name without a dot makes
                    // Substring throw, which also ends in Error.
                    string extstr = imgFile.FileName.Substring(imgFile.FileName.LastIndexOf('.'));
                    if (Array.IndexOf(new string[] { ".jpg", ".jpeg", ".gif", ".png", ".bmp", ".zip", ".rar" }, extstr.ToLower()) < 0)//询价附件只能是图片或者压缩文件
                    {
                        context.Response.Write("Error");
                        return;
                    }
                    filepath = Guid.NewGuid().ToString() + extstr;

                    int length = imgFile.ContentLength;
                    byte[] buffer = new byte[length];

                    Stream sr = imgFile.InputStream;
                    sr.Read(buffer, 0, length);

                    string Result = String.Empty;
                    string url = System.Configuration.ConfigurationManager.AppSettings["CrossOriginUploadService"] ?? "http://img.example/WebService1.asmx";
                    string className = "WebService1"; //类名

                    // The service URL comes from the CrossOriginUploadService app setting when
                    // present. The target folder is /UploadFiles/inquiry/ followed by today's date
                    // formatted as yyyyMMdd.
                    Result = (String)WebServiceHelper.InvokeWebService(url, "UploadFiles",
                    new object[] { buffer, filepath, "/UploadFiles/inquiry/" + DateTime.Now.ToString("yyyyMMdd") + "/" });
                    context.Response.Write(Result);

                }

            }
            catch (Exception ex)
            {
                context.Response.Write("Error");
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
