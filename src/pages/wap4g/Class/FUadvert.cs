/*
 * Saves an uploaded .apk or .ipa package under a fixed name in a given folder. UpFile rejects
 * other types, optionally deletes an earlier file, saves the upload as android.apk or ios.ipa and
 * records the new virtual path in FilePath. Each outcome is reported through ErrMsg or OkMsg, and
 * the bool result tells which one was set.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.IO;

namespace nest.admin.pages.wap4g.Class
{
    public class FUadvert
    {
        private string filepath=string.Empty;
        public string FilePath
        {
            get { return filepath; }
            set { filepath = value; }
        }
        private string fileurl = "~/";
        /// <summary>
        /// Prefix plus FilePath: the default "~/" with FilePath "upload/android.apk" gives
        /// "~/upload/android.apk"; setting it changes only the prefix.
        /// </summary>
        public string FileURL
        {
            get { return fileurl + filepath; }
            set { fileurl = value; }
        }

        private string errmsg = "";
        public string ErrMsg
        {
            get { return errmsg; }
            set { errmsg = value; }
        }

        private string okmsg = "";
        public string OkMsg
        {
            get { return okmsg; }
            set { okmsg = value; }
        }

        /// <summary>
        /// Must agree with the extension branches in UpFile: a type is saved only when it is listed
        /// here and also has a fixed target name there.
        /// </summary>
        private string[] allowedExtensions = new string[] { ".apk",  ".ipa" };
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="ImgUrl">绝对路径</param>
        public void FileDelete(string ImgUrl)
        {
            // Maps the virtual path to disk and deletes only a file that exists.
            string DelImgUrl = HttpContext.Current.Server.MapPath(ImgUrl);
            if (File.Exists(DelImgUrl))
            {
                File.Delete(DelImgUrl);
            }
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="FU">控件ID</param>
        /// <param name="path">保存路径</param>
        /// <param name="ImgUrl">绝对路径</param>
        /// <returns></returns>
        public bool UpFile(FileUpload FU, string path, string ImgUrl)
        {
            if (FU.HasFile)
            {
                bool isAllowed = false;
                // Lower-cased, so App.APK counts as .apk.
                string fileExtension = System.IO.Path.GetExtension(FU.PostedFile.FileName).ToLower();
                string newname = "";
                if (fileExtension == ".apk")
                {
                    newname = "android.apk";
                }
                else if (fileExtension == ".ipa")
                {
                    newname = "ios.ipa";
                }
                else
                {
                    ErrMsg = "文件类型错误！";
                    return false;
                }
                string newFileNameBase = newname;

                for (int i = 0; i < allowedExtensions.Length; i++)
                {
                    if (fileExtension == allowedExtensions[i])
                    {
                        isAllowed = true;
                    }
                }
                if (isAllowed)//符合上传要求
                {
                    try
                    {
                        // The earlier file is deleted before the new one is saved; an empty ImgUrl
                        // skips deletion.
                        if (ImgUrl != "")
                        {
                            FileDelete(ImgUrl);
                        }
                        // The name is appended directly, so path needs a trailing separator:
                        // "upload/" gives upload/android.apk.
                        string filepath = HttpContext.Current.Server.MapPath(path) + newFileNameBase;
                        FU.PostedFile.SaveAs(filepath);
                        this.FilePath = path + newFileNameBase;
                        OkMsg = "文件上传成功！";
                        return true;
                    }
                    catch (Exception err)
                    {
                        // The message carries the full exception text after an HTML line break.
                        this.ErrMsg = "上传文件失败！<br>" + err.ToString();
                        return false;
                    }
                }
                else
                {
                    ErrMsg = "文件类型错误！";
                    return false;
                }
            }
            else
            {
                ErrMsg = "请选择要上传的文件！";
                return false;
            }
        }
    }
}
