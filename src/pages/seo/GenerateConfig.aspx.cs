/*
 * Edits two small text settings: an on/off flag in pages/seo/IsSeoLink.txt and a free-text word in
 * product/c1.txt. On the first request, Page_Load creates the flag file holding "1" if it is
 * missing, then reads both files through ReadFromFile into the IsBold select and the regionword
 * box. RworldSave overwrites both files with the posted values.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;

namespace nest.admin.pages.seo
{
    public class GenerateConfig : BasePage
    {
        protected HtmlForm form1;
        /// <summary>
        /// Holds "1" or "0", mirroring the trimmed content of the flag file.
        /// </summary>
        protected HtmlSelect IsBold;
        protected HtmlInputText regionword;
        protected HtmlAnchor A1;
        protected HtmlInputButton btnSave;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ///读取IsSeoLink.txt文件
                string filepath = HttpContext.Current.Server.MapPath("~/pages/seo/IsSeoLink.txt");
                FileStream fs = null;
                // Creating the file with "1" makes the flag default to on the first time the page
                // is opened.
                if (!File.Exists(filepath))
                {
                    //创建文件
                    fs = new FileStream(filepath, FileMode.Create);
                    StreamWriter sw = new StreamWriter(fs);
                    //开始写入
                    sw.Write("1" + Environment.NewLine);
                    //清空缓冲区
                    sw.Flush();
                    //关闭流
                    sw.Close();
                    fs.Close();
                }
                // Trim removes the newline written after the flag, so "1\r\n" becomes "1" and
                // selects "1"; any other content, including an empty file, selects "0".
                string isopen = ReadFromFile(filepath).Trim();
                if (isopen == "1")
                {
                    IsBold.Value = "1";
                }
                else
                {
                    IsBold.Value = "0";
                }
                ///读取c1.txt文件
                string filepath1 = HttpContext.Current.Server.MapPath("~/product/c1.txt");
                string html = "";
                if (File.Exists(filepath1))
                {
                    html = ReadFromFile(filepath1);
                    regionword.Value = html.Trim();
                }
                else
                {
                    regionword.Value = "";
                }
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        public void RworldSave(object sender, EventArgs e)
        {
            string filepath = HttpContext.Current.Server.MapPath("~/pages/seo/IsSeoLink.txt");
            FileStream fs = null;

            ///文件保存
            string isopen = Request["IsBold"];
            //创建文件
            fs = new FileStream(filepath, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            //开始写入
            sw.Write(isopen + Environment.NewLine);
            //清空缓冲区
            sw.Flush();
            //关闭流
            sw.Close();
            fs.Close();

            ///文件保存
            //获取公司简称前留词语内容
            string companyregion = regionword.Value;
            ///文件保存
            string filepath1 = HttpContext.Current.Server.MapPath("~/product/c1.txt");
            FileStream fs1 = null;
            //创建文件
            fs1 = new FileStream(filepath1, FileMode.Create);
            // Encoding.Default, the system ANSI code page, matches what ReadFromFile uses, so
            // non-ASCII text reads back unchanged. FileMode.Create truncates any earlier content.
            StreamWriter sw1 = new StreamWriter(fs1, Encoding.Default);
            //开始写入
            sw1.Write(companyregion);
            //清空缓冲区
            sw1.Flush();
            //关闭流
            sw1.Close();

            //关闭流
            sw1.Close();
        }
        #region   读取文件-ReadFromFile(string file)
        /// <summary>    
        /// 读取文件    
        /// </summary>    
        /// <param name="file">被读取的文件路径</param>    
        /// <returns></returns>    
        public static string ReadFromFile(string file)
        {
            // Returns an empty string for a missing file. FileShare.ReadWrite lets this open
            // succeed while another handle has the file open for writing.
            if (File.Exists(file))
            {
                using (FileStream fsR = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader sr = new StreamReader(fsR, Encoding.Default))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            return string.Empty;
        }
        #endregion
    }
}
