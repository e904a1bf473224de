/*
 * A popup upload page that takes one posted file, keeps only its client file name, and accepts it
 * only when the extension is on a fixed list and the size is 1 to 2048000 bytes. A rejected file
 * gets an alert and Response.End stops the request. An accepted file is renamed to a millisecond
 * timestamp and read into a byte array. The bytes are then sent to a remote web service through
 * WebServiceHelper.InvokeWebService. The reply is a script that closes the popup and hands the
 * original name and the returned location to the opener window's addattch function.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace nest.admin.Comm
{
    public partial class NestUp : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            // An empty FileName means nothing was chosen, so only the alert is written and no
            // upload is tried.
            if (FileUpload1.FileName == "")
            {
                Response.Write("<script>alert('请选择需要上传的文件！');</script>");
            }
            else
            {
                //文件名称：
                HttpPostedFile postedFile = FileUpload1.PostedFile;
                // Browsers may post a full client path, so the name is cut after the last
                // backslash: "C:\docs\a.pdf" gives iSearchPos 8 and length 5, leaving "a.pdf";
                // with no backslash LastIndexOf returns -1, iSearchPos is 0 and the whole name is
                // kept.
                string name = postedFile.FileName;


                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                //文件目录的绝对地址:
                int iSearchPos = name.LastIndexOf("\\") + 1;

                //文件目录的绝对地址长度:
                int iFileLen = name.Length - iSearchPos;

                //文件名称：
                name = name.Substring(iSearchPos, iFileLen);

                // The user's own file name is kept here because name is replaced below by a
                // timestamp; only orTxt is shown back to the opener.
                string orTxt = name;

                //上传文件后缀
                string ext_name = System.IO.Path.GetExtension(name).ToLower();

                // The extension is lower-cased first, so ".PDF" passes; on a miss the script
                // alerts and closes the parent window.
                if (ext_name != ".docx" && ext_name != ".doc" && ext_name != ".pdf" && ext_name != ".xls" && ext_name != ".xlsx" && ext_name != ".ppt" && ext_name != ".pptx" && ext_name != ".jpg" && ext_name != ".png" && ext_name != ".gif" && ext_name != ".jpeg")
                {
                    Response.Write("<script>alert('文件格式不正确！');var win = window.parent;win.close();</script>");
                    // Response.End ends the request here, so none of the later steps run for a
                    // rejected file.
                    Response.End();
                }
                //文件大小
                if (postedFile.ContentLength > 2048000 || postedFile.ContentLength <= 0)
                {
                    // ContentLength must lie between 1 and 2048000 bytes; an empty file with
                    // length 0 is refused as well.
                    Response.Write("<script>alert('文件大小必须在0-2M！');var win = window.parent;win.close();</script>");
                    Response.End();
                }
               
                
                // The stored name is 17 digits (year to millisecond) plus the extension; two
                // uploads in the same millisecond get the same name.
                name = DateTime.Now.ToString("yyyyMMddHHmmssfff") + ext_name;

                byte[] Buffer = new byte[postedFile.ContentLength];
                System.IO.Stream MyData = postedFile.InputStream;
                // The buffer is sized to ContentLength, and one Read call fills it from the posted
                // stream.
                MyData.Read(Buffer, 0, postedFile.ContentLength);
              
                //处理流量，将文件转换成字节流数组
                string imgURL = string.Empty;
                 // The service address comes from the NestUpService app setting, with the built-in
                 // address used when that key is missing.
                 string UploadMethod = System.Configuration.ConfigurationManager.AppSettings["NestUpService"] ?? "http://pic.example/WebService1.asmx";//图片存储WebService地址      
                string Name_class = "WebService1";//webservice名称
                // The remote UploadFiles method receives the bytes, the timestamp name, the folder
                // key "CmsAttch" and the session's userName; its return value is cast to string
                // and used as the file's location.
                imgURL =(string) WebServiceHelper.InvokeWebService(UploadMethod, Name_class, "UploadFiles",new object[]{Buffer,  name,"CmsAttch", Session["userName"].ToString()});
                // Backslashes are turned into forward slashes so the location can be used as a
                // URL.
                imgURL = imgURL.Replace("\\","/");
                //上传服务器

                Response.Clear();
                // Response.Clear drops any earlier output so only this script is sent; the
                // original name is JavaScript-encoded and joined to the location with a comma.
                Response.Write("<script>window.close();window.opener.addattch('" + HttpUtility.JavaScriptStringEncode(orTxt) + "," + imgURL + "');</script>");
                
                Response.End();
            }

        }
    }
}
