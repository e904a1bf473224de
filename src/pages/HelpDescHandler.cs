/*
 * Keeps one process-wide list of help entries in step with a remote help service, using a local
 * XML file as the persistent copy. CacheData first downloads the server's version text, then fills
 * the static list from the local file when its stored version matches, or calls GetHelpDesc.
 * GetHelpDesc pulls all entries through the SOAP proxy, replaces the static list and rewrites the
 * file under the new version. HelpDesc is the plain record carried between the service table, the
 * file and the list. A handler needs HttpContext.Current when constructed, because the file path
 * is mapped from the site root.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Text;
using System.Data;
namespace nest.admin.pages
{
    /// <summary>
    /// 实体
    /// </summary>
    /// 
    [Serializable()]
    public class HelpDesc
    {
        private string _menuname;
        public string menuname
        {
            get
            {
                return _menuname;
            }
            set
            {
                _menuname = value;
            }
        }
        private string _keycode;
        public string keycode
        {
            get
            {
                return _keycode;
            }
            set
            {
                _keycode = value;
            }
        }
        private string _keyname;
        public string keyname
        {
            get
            {
                return _keyname;
            }
            set
            {
                _keyname = value;
            }
        }
        private string _memo;
        public string memo
        {
            get
            {
                return _memo;
            }
            set
            {
                _memo = value;
            }
        }
    }

    /// <summary>
    /// 帮助生产控制器
    /// </summary>
    public class HelpDescHandler
    {
        /// <summary>
        /// Resolved in the field initializer, so creating a handler outside a request throws before
        /// any method can run.
        /// </summary>
        string docpath = HttpContext.Current.Server.MapPath("/help.xml");//帮助文档本地XML路径
        /// <summary>
        /// 写入缓存
        /// </summary>
        private static List<HelpDesc> helps = new List<HelpDesc>();
        /// <summary>
        /// CacheData 的锁
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// 写入缓存
        /// </summary>
        public List<HelpDesc> CacheData()
        {
            //检查服务器端的XML版本
            string serverVersion = GetServerVersion();
            // 多个请求同时读写静态列表与文件, 须加锁
            lock (locker)
            {
                // The static list is shared by every instance and request; while it is empty, the
                // local file or the service must supply the entries.
                if (helps.Count == 0 || helps == null)
                {
                    helps = new List<HelpDesc>();

                    if (System.IO.File.Exists(docpath))//检查本地的XML版本
                    {
                        //创建XML文档对象
                        System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                        //XML路径
                        xml.Load(docpath);
                        //查询出根节点
                        System.Xml.XmlNode root = xml.SelectSingleNode("helps");
                        //获取所有节点
                        System.Xml.XmlNodeList helpList = root.SelectNodes("help");
                        // The stored version is compared to the server text as-is, without trimming,
                        // so any difference, even whitespace, forces a refetch; a failed download
                        // gives an empty server version, which differs from any non-empty stored one.
                        System.Xml.XmlNode helpversion = root.SelectSingleNode("helpversion");
                        //本地版本与服务器版本不一致
                        if (helpversion.InnerXml != serverVersion)
                        {
                            //取得XML数据
                            GetHelpDesc(serverVersion);
                        }
                        else
                        {
                            // Entries are read from the file only when the versions match, and every
                            // help node must have all four child elements.
                            foreach (System.Xml.XmlNode help in helpList)
                            {
                                HelpDesc hd = new HelpDesc();
                                hd.menuname = help.SelectSingleNode("menuname").InnerText;
                                hd.keycode = help.SelectSingleNode("keycode").InnerText;
                                hd.keyname = help.SelectSingleNode("keyname").InnerText;
                                hd.memo = help.SelectSingleNode("memo").InnerText;
                                helps.Add(hd);
                            }
                        }
                    }
                    else
                    {
                        //取得XML数据
                        GetHelpDesc(serverVersion);
                    }
                }
                else
                {
                    // With the cache already filled, the file is read only for its version and its
                    // entries are not reloaded.
                    if (System.IO.File.Exists(docpath))//检查本地的XML版本
                    {
                        //创建XML文档对象
                        System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                        //XML路径
                        xml.Load(docpath);
                        //查询出根节点
                        System.Xml.XmlNode root = xml.SelectSingleNode("helps");

                        System.Xml.XmlNode helpversion = root.SelectSingleNode("helpversion");
                        //本地版本与服务器版本不一致
                        if (helpversion.InnerXml != serverVersion)
                        {
                            // Reset first so that, if GetHelpDesc returns early on a null table, the
                            // caller gets an empty list rather than the old entries.
                            helps = new List<HelpDesc>();
                            //取得XML数据
                            GetHelpDesc(serverVersion);
                        }
                    }
                }
                // Returns whatever the static field holds now, which GetHelpDesc may have swapped for
                // a new list.
                return helps;
            }
        }
        /// <summary>
        /// 取得帮助列表
        /// </summary>
        public void GetHelpDesc(string serverVersion)
        {
            // This local list hides the static field and is published only by the assignment
            // further down.
            List<HelpDesc> helps = new List<HelpDesc>();
            DataTable helpDescData = GetHelpData("");

            // A null table (the service call threw, or returned nothing) stops the update, so the
            // file keeps its old version and entries.
            if (helpDescData == null)
            {
                return;
            }
            System.IO.FileStream MyFs = null;
            if (System.IO.File.Exists(docpath))
            {
                // Removed before rewriting, though FileMode.Create below would also truncate it.
                System.IO.File.Delete(docpath);
            }
            //创建XML文件
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            //XML文件头
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            //XML文件根目录开始
            sb.AppendLine("<helps>");
            //XML文件版本
            sb.AppendLine("<helpversion>" + serverVersion + "</helpversion>");
            //循环所以的内容
            foreach (DataRow dr in helpDescData.Rows)
            {
                HelpDesc hd = new HelpDesc();
                // These four columns must exist in the returned table; a missing one throws before
                // the file is written.
                hd.menuname = dr["MenuName"].ToString();
                hd.keycode = dr["KeyCode"].ToString();
                hd.keyname = dr["KeyName"].ToString();
                hd.memo = dr["Memo"].ToString();
                helps.Add(hd);

                sb.AppendLine("<help>");
                sb.AppendLine("<menuname>" + System.Security.SecurityElement.Escape(dr["MenuName"].ToString()) + "</menuname>");
                sb.AppendLine("<keycode>" + System.Security.SecurityElement.Escape(dr["KeyCode"].ToString()) + "</keycode>");
                sb.AppendLine("<keyname>" + System.Security.SecurityElement.Escape(dr["KeyName"].ToString()) + "</keyname>");
                sb.AppendLine("<memo>" + System.Security.SecurityElement.Escape(dr["Memo"].ToString()) + "</memo>");
                sb.AppendLine("</help>");
            }
            // The cache is swapped before the file is written, so a failure while writing still
            // leaves the new entries in memory.
            HelpDescHandler.helps = helps;
            //XML文件根目录结束
            sb.AppendLine("</helps>");

            //创建文件
            MyFs = new System.IO.FileStream(docpath, System.IO.FileMode.Create);
            // Writes UTF-8 without a byte-order mark, matching the declaration, plus one trailing
            // newline.
            System.IO.StreamWriter MySw = new System.IO.StreamWriter(MyFs);
            MySw.Write(sb.ToString() + System.Environment.NewLine);
            MySw.Flush();
            MySw.Close();
            MyFs.Close();
        }


        /// <summary>
        /// 取得帮助数据
        /// </summary>
        public DataTable GetHelpData(string keyCode)
        {
            DataTable dt = new DataTable();
            // A new proxy per call, with the SOAP header carrying user ID and password attached
            // before the request.
            nest.admin.NestService.NestService service = new NestService.NestService();
            nest.admin.NestService.MySoapHeader myHeader = new NestService.MySoapHeader();
            myHeader.UserID = "YOUR_USER_ID";
            myHeader.Password = "YOUR_PASSWORD";
            service.MySoapHeaderValue = myHeader;
            try
            {
                // Any exception gives null, so GetHelpDesc keeps the old file and version and the
                // next request asks the service again.
                dt = service.GetCmsHelpListMethod(keyCode);
            }
            catch (Exception)
            {
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// 判断服务器端的XML版本
        /// </summary>
        public string GetServerVersion()
        {
            //远程XML路径
            string serverUrl = "http://menu.help-server.example/cmshelp_version.txt";
            try
            {
                System.Net.WebClient webClient = new System.Net.WebClient();
                // Decoded as ASCII, so any non-ASCII byte in the version text becomes a question
                // mark.
                byte[] myDataBuffer = webClient.DownloadData(serverUrl);
                return System.Text.Encoding.ASCII.GetString(myDataBuffer);
            }
            catch
            {
                // Any network or decoding error yields an empty string, which CacheData compares
                // like any other version.
                return "";
            }

        }
    }
}
