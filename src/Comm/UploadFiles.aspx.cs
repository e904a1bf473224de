/*
 * A popup page that saves one posted file (File1) on the web server and reports the result to the
 * parent page by startup script. On the first GET, GetDownFile shows or hides the link and delete
 * button for an existing download file. On postback, doUploadFile checks a 20 MB limit, then
 * Check's rules for the "type" query value, then a general extension list. The "path" request
 * value picks the mode. When it is empty, the file keeps its client name in bjk/upload and
 * existing files are not overwritten. Otherwise the file gets a timestamp name in a folder that
 * must resolve inside uploads or bjk/upload. btnFileDelete_Click removes files in uploads/download
 * only after IsInDownloadFolder confirms where they resolve.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BusinessEntitys;

namespace nest.admin.Comm
{
    public partial class UploadFile : System.Web.UI.Page
    {
        #region 事件
        /// <summary>
        /// Two nested try blocks: errors from doUploadFile show the picture-size alert, and errors
        /// from GetDownFile show the file-size alert. Both are registered under the key "Wrong", so
        /// only one "Wrong" script is emitted per page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A click on btnFileDelete is also a postback, so doUploadFile runs in Page_Load
                // before that button's click handler.
                if (!this.IsPostBack)
                {
                    GetDownFile();
                }
                else
                {
                    try
                    {
                        doUploadFile();
                    }
                    catch (Exception ex)
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('图片大小不符合标准!');</script>");
                    }
                }
            }
            catch (Exception ex)
            {
                ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('文件大小不符合标准!');</script>");
            }

        }
        #endregion

        #region 方法
        /// <summary>
        /// 上传文件的主方法
        /// </summary>
        private void doUploadFile()
        {
            string strPath = HttpContext.Current.Server.MapPath("~") + "Web.config"; //获取文件并得到绝对路径
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();   //创建对象
            xmlDoc.Load(strPath);//加载XML文件

            var xn = xmlDoc.SelectSingleNode("configuration/system.web/httpRuntime/@maxRequestLength");//返回字节
            int fileMax = xn == null ? 4096 : Convert.ToInt32(xn.Value);


            string filename = File1.PostedFile.FileName;
            int filesize = File1.PostedFile.ContentLength;
            // 20971520 bytes is 20 × 1024 × 1024, so 20 MB; larger files get the alert and nothing
            // is saved.
            if (filesize > 20971520)
            {
                //消息框,超过20M
                ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('上传文件请不要大于20M!');</script>");                
              }
            else
            {
                //上传文件的判断
                 if (!Check(filename, filesize)) return;
                // Check already returns false for an empty name; this guard also drops names made
                // only of spaces.
                if (filename.Trim() != "")
                {
                  

                    string AcceptType = Path.GetExtension(filename);
                    // Every upload must pass this list as well as Check, so Check's narrower
                    // per-type lists decide for those types. The comparison uses the lower-cased
                    // extension, so ".JPG" is accepted.
                    if (".zip" != AcceptType.ToLower() && ".pptx" != AcceptType.ToLower() && ".xml" != AcceptType.ToLower() && ".txt" != AcceptType.ToLower() && ".rar" != AcceptType.ToLower() && 
                        ".png" != AcceptType.ToLower() && ".xls" != AcceptType.ToLower() && ".xlsx" != AcceptType.ToLower() && ".ppt" != AcceptType.ToLower() && ".doc" != AcceptType.ToLower() &&
                        ".docx" != AcceptType.ToLower() && ".jpg" != AcceptType.ToLower() && ".gif" != AcceptType.ToLower() && ".bmp" != AcceptType.ToLower()
                        && ".swf" != AcceptType.ToLower() && ".flv" != AcceptType.ToLower() && ".pdf" != AcceptType.ToLower())
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('对不起,请选择正确的文件格式!');</script>");
                    }
                    else
                    {
                        // The request must carry a "path" value: an empty one selects the fixed
                        // bjk/upload mode. If "path" is absent, Equals is called on null and
                        // throws, and Page_Load's inner catch shows its alert.
                        string path = string.Empty;
                        //判断是否为深度设计中的文件夹页面上传
                        if (Request["path"].Equals(""))
                        {
                            //完整型名称
                            string dbfile = Path.GetFileName(filename);//xxxxx.rar(文件名+格式)
                            // Path.GetFileName strips any client directory, so the file is stored
                            // under its own name in bjk/upload below the site's physical root.
                            path = HttpContext.Current.Request.MapPath("/") + "bjk/upload/" + dbfile;
                            // A file with the same name is never replaced; the user is told it
                            // exists and the method returns before saving.
                            if (System.IO.File.Exists(path))
                            {
                                ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('对不起," + dbfile + "已存在!');</script>");
                                return;
                            }
                            File1.PostedFile.SaveAs(path);
                            // On success, the script clicks the parent page's btnrefresh element
                            // so the parent reloads its list.
                            if (path.Trim() != "")
                            {
                                //把值返回到前台的那个页面 此时窗口点击确定之后自动关闭
                                ClientScript.RegisterStartupScript(this.GetType(), "load", "<script>alert('上传成功！');window.parent.document.getElementById('btnrefresh').click();</script>");
                                
                            }
                        }
                        else //后台上传生成的类型
                        {
                            //取上传文件的格式
                            string fileExt = Path.GetExtension(filename);
                            //重新命名追加日期
                            string newName = DateTime.Now.ToString("yyyyMMddHHmmssfff") + fileExt;//根据创建时间(到毫秒)生成文件名

                            //这里需要判断路径是否真实存在且合法: 只能在站点的上传目录 uploads 或 bjk/upload 之内
                            string uploadDir = Path.GetFullPath(HttpContext.Current.Request.MapPath(Request["path"]));
                            if (!(uploadDir + Path.DirectorySeparatorChar).StartsWith(Path.GetFullPath(Server.MapPath("/") + "uploads/"), StringComparison.Ordinal)
                                && !(uploadDir + Path.DirectorySeparatorChar).StartsWith(Path.GetFullPath(Server.MapPath("/") + "bjk/upload/"), StringComparison.Ordinal))
                            {
                                // The thrown exception reaches Page_Load's inner catch, which
                                // shows the alert instead of saving anything.
                                throw new Exception("error path");
                            }

                            // CreateDirectory also creates any missing parent folders under the
                            // allowed root.
                            if (!System.IO.Directory.Exists(uploadDir))
                            {
                                System.IO.Directory.CreateDirectory(uploadDir);
                            }

                            path = System.IO.Path.Combine(uploadDir, newName);//把两个地址合成东西道整的地址

                            File1.PostedFile.SaveAs(path);

                            // For dfiletype uploads, the label, link and delete button are shown.
                            // The link always points at /uploads/download/ plus the new name,
                            // whatever folder "path" named.
                            if (Request["type"] == "dfiletype")
                            {
                                lbltxt.Visible = true;
                                hladdr.Visible = true;
                                btnFileDelete.Visible = true;
                                hladdr.NavigateUrl = "/uploads/download/" + newName;
                                hladdr.Text = newName;
                            }

                            if (path.Trim() != "")
                            {
                                // The parent's txtPath and typeimg fields are the defaults; both
                                // names are replaced only when pathCname and imgCname are both
                                // supplied.
                                string txtname = "txtPath";//20130927 修改[解决同一页面内多个文件上传不到相应的txt时该情况的出现]
                                string imgname = "typeimg";
                                if (Request["pathCname"] != null && Request["imgCname"] != null)
                                {
                                    txtname = Request["pathCname"];
                                    imgname = Request["imgCname"];
                                }

                                txtname = HttpUtility.JavaScriptStringEncode(txtname);
                                // Both names are JavaScript-encoded because they go inside quoted
                                // strings in the script below. That script puts newName into the
                                // parent's first form and, if the image field exists, sets its src
                                // to "path" with every dot removed plus newName: "../uploads/pic/"
                                // gives "/uploads/pic/" followed by the new name.
                                imgname = HttpUtility.JavaScriptStringEncode(imgname);

                                //把值返回到前台的那个页面 此时窗口点击确定之后自动关闭
                                ClientScript.RegisterStartupScript(this.GetType(), "load", "<script>alert('上传成功！');parent.document.forms[0]['" + txtname + "'].value='" + newName + "';if(parent.document.forms[0]['" + imgname + "']!=null){parent.document.forms[0]['" + imgname + "'].src='" + HttpUtility.JavaScriptStringEncode(Request["path"].Replace(".", "") + newName) + "';}</script>");
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 删除深度文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnFileDelete_Click(object sender, EventArgs e)
        {
            // The name comes straight from the request, so IsInDownloadFolder is checked as well
            // as File.Exists; a name such as "..\web.config" resolves outside uploads/download and
            // is left alone.
            string oldFilePath = Server.MapPath("/") + "uploads/download/" + Request["fileName"];
            if (System.IO.File.Exists(oldFilePath) && IsInDownloadFolder(oldFilePath))
            {
                // Before the file is deleted, a FileInfo node is posted through CFactory.CPostData
                // with the request's ID, an empty Path and OperateType "2".
                System.Xml.XmlNode xn = CommonLibrary.CommonClass.GetSysXmlNode("FileInfo");
                CommonLibrary.CommonClass.AddNodeAttribute(xn, "ID", Request["ID"]);
                CommonLibrary.CommonClass.AddNodeAttribute(xn, "Path", "");
                CommonLibrary.CommonClass.AddNodeAttribute(xn, "OperateType", "2");
                object objstr = BusinessRules.CFactory.CPostData(xn);

                System.IO.File.Delete(oldFilePath);
                ClientScript.RegisterStartupScript(this.GetType(), "delete", "<script>alert('删除成功！');</script>");
            }
            // The file named in hladdr.Text is removed too, under the same folder check; this is
            // the file set by an upload or by GetDownFile.
            string newFilePath = Server.MapPath("/") + "uploads/download/" + hladdr.Text;
            if (System.IO.File.Exists(newFilePath) && IsInDownloadFolder(newFilePath))
            {
                System.IO.File.Delete(newFilePath);
            }
            // The label, link and delete button are hidden whether or not any file was found.
            lbltxt.Visible = false;
            hladdr.Visible = false;
            btnFileDelete.Visible = false;
        }
        /// <summary>
        /// 判断文件是否位于下载文件夹内
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool IsInDownloadFolder(string filePath)
        {
            // baseDir ends with a separator, so a sibling folder such as "download2" cannot pass
            // the StartsWith test; case is ignored in the comparison.
            string baseDir = Path.GetFullPath(Server.MapPath("/") + "uploads/download/");
            string fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        protected bool Check(string fileName, int size)
        {
            // An empty name is refused without an alert.
            if (fileName == "") return false;
            // Only the query string is read for "type"; a missing or unlisted type falls through
            // the switch and returns true, leaving only the caller's size and extension limits.
            string type = Request.QueryString["type"];
            //判断文件类型

            string AcceptType = Path.GetExtension(fileName);
            switch (type)
            {
                case "banner":
                    // 3145728 bytes is 3 × 1024 × 1024, so 3 MB.
                    if (size > 3145728)
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('大小不能超过3M!建议控制在500KB左右!');</script>");
                        return false;
                    }
                    break;
                case "companylogo":
                    // 102400 bytes is 100 × 1024, so 100 KB; the size is tested before the
                    // extension, so an oversized file gets only the size alert.
                    if (size > 102400)
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('大小不超过100KB!');</script>");
                        return false;
                    }
                    else
                    {
                        if (".jpg" != AcceptType.ToLower() && ".png" != AcceptType.ToLower() && ".gif"!=AcceptType.ToLower())
                        {
                            ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('对不起,文件必须为.jpg、.png或.gif类型!');</script>");
                            return false;
                        }
                    }
                    break;
                case "productpic":
                    // 307200 bytes is 300 × 1024, so 300 KB, with the same three picture
                    // extensions allowed as for companylogo.
                    if (size > 307200)
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('大小不超过300KB!');</script>");
                        return false;
                    }
                    else
                    {
                        if (".jpg" != AcceptType.ToLower() && ".png" != AcceptType.ToLower() && ".gif" != AcceptType.ToLower())
                        {
                            ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('对不起,文件必须为.jpg、.png或.gif类型!');</script>");
                            return false;
                        }
                    }
                    break;
                case "producttype":
                    // This uses the same 100 KB limit and picture-only extension rule as
                    // companylogo.
                    if (size > 102400)
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('大小不超过100KB!');</script>");
                        return false;
                    }
                    else
                    {
                        if (".jpg" != AcceptType.ToLower() && ".png" != AcceptType.ToLower() && ".gif" != AcceptType.ToLower())
                        {
                            ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('对不起,文件必须为.jpg、.png或.gif类型!');</script>");
                            return false;
                        }
                    }
                    break;
                case "newspic":
                    // News pictures share the 100 KB limit and the .jpg, .png and .gif rule.
                    if (size > 102400)
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('大小不超过100KB!');</script>");
                        return false;
                    }
                    else
                    {
                        if (".jpg" != AcceptType.ToLower() && ".png" != AcceptType.ToLower() && ".gif" != AcceptType.ToLower())
                        {
                            ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('对不起,文件必须为.jpg、.png或.gif类型!');</script>");
                            return false;
                        }
                    }
                    break;
                case "dfiletype":
                    // dfiletype has no size test here, so only the caller's 20 MB limit applies;
                    // its extension list drops .gif, .bmp, .swf and .flv from the general list.
                    if (".zip" != AcceptType.ToLower() && ".pptx" != AcceptType.ToLower() && ".txt" != AcceptType.ToLower() && ".pdf" != AcceptType.ToLower() && ".jpg" != AcceptType.ToLower() &&
                                ".docx" != AcceptType.ToLower() && ".ppt" != AcceptType.ToLower() && ".xlsx" != AcceptType.ToLower() && ".png" != AcceptType.ToLower() &&
                                ".rar" != AcceptType.ToLower()&& ".doc" != AcceptType.ToLower() &&
                                ".xls" != AcceptType.ToLower() && ".xml" != AcceptType.ToLower())
                    {
                        ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('对不起,文件必须为.txt,.pdf,.jpg等文件类型!');</script>");
                        return false;
                    }
                    break;
            }
            return true;
        }
        /// <summary>
        /// 获取下载文件
        /// </summary>
        protected void GetDownFile()
        {
            // A missing fileName value is null, which is not equal to "", so for dfiletype the
            // link is still set, pointing at the folder with empty text.
            string fileName = Request["fileName"];
            if (Request["type"] == "dfiletype" && fileName != "")
            {
                hladdr.NavigateUrl = "/uploads/download/" + fileName;
                hladdr.Text = fileName;
            }
            else
            {
                // For any other type, or an empty fileName, the download controls are hidden.
                lbltxt.Visible = false;
                hladdr.Visible = false;
                btnFileDelete.Visible = false;
            }
        }
        #endregion
    }
}
