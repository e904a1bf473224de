/*
 * Serves a translation editor that browses, reads and saves static pages in the site's language
 * folders. ProcessRequest dispatches on "action" to methods that list folders and files as zTree
 * nodes or FileBrowserInfo rows, map a virtual path, read a page, or save a translated page.
 * Saving can also append new keyword lines to a text file. Every path is checked by IsInLangFolder
 * before being read or written; GetServerPath is the exception. IsInLangFolder loads the language
 * list XML on each call and accepts only paths under the site root plus a listed shortName. Any
 * exception in a handler is swallowed, and the client then gets an empty response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Xml;
using System.IO;
using System.Text;
using nest.admin.Class;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace nest.admin.ashx
{
    /// <summary>
    /// CmsTranslate 的摘要说明
    /// </summary>
    public class CmsTranslate : IHttpHandler
    {

        /// <summary>
        /// -GetSingleLevelNodes-获取树型-父级节点
        /// -GetDefaultFiles-获取树型-子级节点
        /// -WriteToFile-写文件-写入文件
        /// -WriteToFileApp-写文件-新语言站写入
        /// -ReadFromFile-写文件-读取文件
        /// -GetHtmlContent-获取文件内容（可接收路径为当前字体路径相对地址）
        /// </summary>
        /// <param name="context"></param>
        
        public void ProcessRequest(HttpContext context)
        {
            // An unknown or missing action writes nothing.
            string act = context.Request["action"];
            // Every exception is swallowed here, including the UnauthorizedAccessException thrown
            // by the path checks, so a refused or failed request gets an empty body.
            try
            {
                switch (act)
                {
                    case "WriteToFile":
                        context.Response.Write(WriteToFile(context));
                        break;
                    case "GetSingleLevelNodes":
                        context.Response.Write(GetSingleLevelNodes (context));
                        break;
                    case "GetDefaultFiles":
                        context.Response.Write(GetDefaultFiles(context));
                        break;
                    case "GetServerPath":
                        context.Response.Write(GetServerPath(context));
                        break;
                    case "BindFileList":
                        context.Response.Write(BindFileList(context));
                        break;
                    case "GetContent":
                        context.Response.Write(GetHtmlContent(context)); //文件到文本
                        break;
                    default:
                        break;
                }
            }
            catch
            {

            }
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        public string WriteToFile(HttpContext context)
        {
            // "+" is turned into "%2b" before decoding, because UrlDecode would turn a bare plus
            // into a space. Example: "a+b" becomes "a%2bb" and then decodes back to "a+b".
            string content = context.Request["content"].Replace("+", "%2b");
            content = HttpUtility.UrlDecode(content, Encoding.UTF8);
            // Removes only the first matching inline script block. Without
            // RegexOptions.Singleline, "." does not cross line breaks, so a block that spans
            // several lines is not matched.
            Regex rf = new Regex(@"<script>.*?window.calcelClickHrefByFanyi.*?</script>", RegexOptions.IgnoreCase);
            MatchCollection mcs = rf.Matches(content);
            if (mcs.Count > 0)
            {
                content = content.Replace(mcs[0].Value, string.Empty);
            }

            string file = context.Request["file"];

            string keywords = HttpUtility.UrlDecode(context.Request["keywords"], Encoding.UTF8);
            string keyfile = context.Request["keyfile"];

            file = HttpUtility.UrlDecode(file);

            keyfile = HttpUtility.UrlDecode(keyfile);

            // A path that does not already contain the physical site root is treated as relative
            // to it. Example: "fra\index.html" becomes the site root followed by "fra\index.html".
            if (!file.Contains(context.Server.MapPath("~")))
                file = HttpContext.Current.Server.MapPath("~") + file;//相对路径计算 

            // GetFullPath resolves ".." segments, so the folder check below tests the real target.
            file = Path.GetFullPath(file);
            // Saving is allowed only for ".html" files inside a language folder; the site root
            // itself does not qualify, because orRoot is false.
            if (!IsInLangFolder(file, false) || !Path.GetExtension(file).Equals(".html", StringComparison.OrdinalIgnoreCase))//只写语言目录下的静态页
            {
                return "false";
            }

            string path = Path.GetDirectoryName(file);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }


            try
            {
                // The keyword file is written first. If WriteToFileApp throws, for example because
                // keyfile lies outside a language folder, the page is not saved and the method
                // returns "false" after logging.
                if (!string.IsNullOrEmpty(keywords))
                {
                    WriteToFileApp(keywords, keyfile);
                }
                // false opens the file for overwrite, so the saved page replaces the previous
                // content entirely.
                using (var streamWriter = new StreamWriter(file, false, Encoding.UTF8))
                {
                    streamWriter.Write(content);
                }
                return "true";
            }
            catch (Exception ex)
            {

                ToolClass.WriteLogs4Bug("==外贸站翻译保存出错==ex:" + ex.ToString() + "==" + DateTime.Now);
                return "false";
            }

        }
        /// <summary>
        /// 单独保存 en路径的关键一一对应文本  
        /// </summary>
        /// <param name="keywords">需要保存的文章</param>
        /// <param name="keyfile">需要保存的翻译文件路径</param>
        public void WriteToFileApp(string keywords, string keyfile)
        {
            // Adds each new keyword that is not already a line of the keyword file, with both
            // sides compared after trimming. Keywords repeated within one request are not merged
            // with each other. Example: a file with "apple" and "pear" plus keywords "pear|plum|
            // apple" appends only "plum".
            string[] arrKeywords = keywords.Split('|');
            string replaceKeywords = string.Empty;
            // keyfile is always treated as relative to the site root, unlike file in WriteToFile,
            // and must be a ".txt" inside a language folder.
            keyfile = HttpContext.Current.Server.MapPath("~") + keyfile;//相对路径计算 
            keyfile = Path.GetFullPath(keyfile);
            if (!IsInLangFolder(keyfile, false) || !Path.GetExtension(keyfile).Equals(".txt", StringComparison.OrdinalIgnoreCase))//只写语言目录下的文本
            {
                throw new UnauthorizedAccessException("keyfile");
            }
            string path = Path.GetDirectoryName(keyfile);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            if (System.IO.File.Exists(keyfile))
            {
                List<string> oldkeyList = new List<string>();

                using (StreamReader line = new StreamReader(keyfile, Encoding.UTF8))
                {
                    while (!line.EndOfStream)
                    {
                        string s = line.ReadLine();
                        oldkeyList.Add(s);
                    }
                }

                foreach (string item in arrKeywords)  //关键词，新加载关键词
                {
                    bool isAdd = true;  //初始已存在状态，再循环遍历
                    if (oldkeyList != null)
                    {
                        foreach (string oldItem in oldkeyList)      //关键词，文件中已保存的关键词
                        {
                            if (item.Trim() == oldItem.Trim())//判断是否存在文件中，存在则不需要添加
                            {
                                isAdd = false;
                                continue;
                            }
                        }
                    }
                    if (isAdd)
                    {
                        if (string.IsNullOrEmpty(replaceKeywords))
                        {
                            replaceKeywords += item;
                        }
                        else
                        {
                            replaceKeywords += "\r\n" + item;
                        }
                    }
                }
            }
            else//文件不存在
            {
                // When the file does not exist yet, every keyword is written with no duplicate
                // check, one per line.
                replaceKeywords = keywords.Trim().Replace("|", "\r\n");  //字符串替换
            }

            // Opens the file for append. WriteLine ends the block with a line break, so the next
            // append starts on a new line; nothing is written when there is nothing new.
            using (StreamWriter writer = new StreamWriter(keyfile, true, Encoding.UTF8))
            {
                if (!string.IsNullOrEmpty(replaceKeywords))
                {
                    writer.WriteLine(replaceKeywords);
                }
            }
        }

        /// <summary>
        /// The separator appended to baseDir stops "D:\site\en" from matching "D:\site\enx\a.html".
        /// The second test accepts the folder itself: "D:\site\en" plus a separator equals baseDir.
        /// </summary>
        private static bool IsUnderRoot(string root, string fullPath)
        {
            string baseDir = Path.GetFullPath(root);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)
                || string.Equals(fullPath + Path.DirectorySeparatorChar, baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 翻译只在站点根下的语言目录（语言列表的 shortName，如 en、fra）里读写；orRoot 时站点根本身也可（目录树与列表从根列出语言目录）
        /// </summary>
        private static bool IsInLangFolder(string path, bool orRoot)
        {
            // With orRoot set, the site root itself also passes, which lets the listings start
            // from the root.
            string root = Path.GetFullPath(HttpContext.Current.Server.MapPath("~"));
            string fullPath = Path.GetFullPath(path);
            if (orRoot && string.Equals(fullPath.TrimEnd(Path.DirectorySeparatorChar), root.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                return true;
            DataSet ds = new DataSet();
            // The list is loaded from the LanguageList app setting, or the default address, on
            // every check. DTDs are ignored and XmlResolver is null, so no external resource is
            // fetched while parsing.
            using (XmlReader reader = XmlReader.Create(System.Configuration.ConfigurationManager.AppSettings["LanguageList"] ?? "http://cmslibrary.example/language/language.xml", new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                ds.ReadXml(reader);
            }
            // Each row's shortName names a folder directly under the site root, and the comparison
            // ignores case.
            foreach (DataRow da in ds.Tables[0].Rows)
            {
                if (IsUnderRoot(Path.Combine(root, da["shortName"].ToString()), fullPath))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the file does not exist, and the file's lines otherwise.
        /// FileShare.ReadWrite allows the read while another stream has the file open for writing.
        /// </summary>
        public static List<string> ReadFromFile(string file)
        {
            List<string> linelist = null;
            if (File.Exists(file))
            {
                linelist = new List<string>();
                using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader streamReader = new StreamReader(fileStream, Encoding.UTF8))
                    {
                        while (!streamReader.EndOfStream)
                        {
                            string line = streamReader.ReadLine();
                            linelist.Add(line);
                        }
                    }
                }
            }
            return linelist;
        }

        //获取节点
        public string GetSingleLevelNodes(HttpContext context)
        {
            // A missing path reaches Path.GetFullPath as null, which throws, so the request ends
            // with an empty response.
            string path = context.Request["path"];
            if (!IsInLangFolder(path, true))
                throw new UnauthorizedAccessException("path");

            zTreeService zservice = new zTreeService();
            // zTreeService.GetDefaultFiles is given the checked path as received and returns its
            // nodes, serialized as a JSON array.
            List<zTreeModel> tree = zservice.GetDefaultFiles(path);  //只查询当前目录

            return JavaScriptConvert.SerializeObject(tree);
        }

        public string GetDefaultFiles(HttpContext context)
        {
            string  path = context.Request["path"];

            // With no path given, the listing starts at the physical site root, which passes the
            // check because orRoot is true.
            if (string.IsNullOrEmpty(path))
                path = System.Web.HttpContext.Current.Server.MapPath("/");
            if (!IsInLangFolder(path, true))
                throw new UnauthorizedAccessException("path");

            zTreeDefaultBaseModel baseModel = new zTreeDefaultBaseModel();
            zTreeService zservice = new zTreeService();
            List<zTreeModel> tree = zservice.GetDefaultFiles(path);
            // rootFullName is the drive root of the path, while name and fullName both hold the
            // full directory path.
            DirectoryInfo directoryInfo = new DirectoryInfo(path);
            baseModel.rootFullName = directoryInfo.Root.FullName;
            baseModel.name = directoryInfo.FullName;
            baseModel.fullName = directoryInfo.FullName;
            baseModel.open = true;
            baseModel.children = tree;
            baseModel.topNode = true;

            return JavaScriptConvert.SerializeObject(baseModel);
        }

        public string GetServerPath(HttpContext context)
        {
            string path = context.Request["path"];
            // Returns the physical path that MapPath gives for the requested virtual path, written
            // back as plain text.
            path = HttpContext.Current.Server.MapPath(path);
            return path;


        }

        /// <summary>
        /// 文件路径到 文本
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public string GetHtmlContent(HttpContext context)
        {
            string path = context.Request["path"];
            // The page must lie inside a language folder; the site root itself is refused.
            if (!IsInLangFolder(path, false))
                throw new UnauthorizedAccessException("path");
            return ReadFileText(path);
        }

        /// <summary>
        /// //根据文件路径判断 获取html内容
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public string BindFileList(HttpContext context)
        {
            string path = context.Request["path"];
            string isparent = context.Request["isparent"];
            // isparent "1" lists only language folders. Any other value lists a folder's
            // subfolders and its ".html" files.
            if (!IsInLangFolder(path, true))
                throw new UnauthorizedAccessException("path");

            FileBrowserInfo info = null;
            List<FileBrowserInfo> list = new List<FileBrowserInfo>();

            DirectoryInfo directoryInfoParent = new DirectoryInfo(path);
            string projectPath = HttpContext.Current.Server.MapPath("~"); /*路径*/
            FileSystemInfo[] systemInfos = directoryInfoParent.GetFileSystemInfos();

            // A comma-joined list of every shortName, for example "en,fra,de".
            string langstr = string.Empty;
            DataSet ds = new DataSet();
            using (XmlReader reader = XmlReader.Create(System.Configuration.ConfigurationManager.AppSettings["LanguageList"] ?? "http://cmslibrary.example/language/language.xml", new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                ds.ReadXml(reader);
            }
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                foreach (DataRow da in dt.Rows)
                {
                    langstr += da["shortName"].ToString() + ",";
                }
            }
            langstr = langstr.TrimEnd(',');

            foreach (FileSystemInfo item in systemInfos)
            {


                info = new FileBrowserInfo();
                if (isparent == "1")
                {
                    if (item is FileInfo)
                    {
                        continue;
                    }

                    // This is a substring test on the joined list. With "en,fra,de", a folder
                    // named "fr" also matches.
                    if (langstr.Contains(item.Name))
                    {
                        info.Type = 0;
                        info.Path = item.FullName;
                        // For a folder, Savepath is its parent directory with the physical project
                        // root removed.
                        info.Savepath = Path.GetDirectoryName(item.FullName).Replace(projectPath, "");
                        info.Name = item.Name;
                        info.CreateTime = item.LastWriteTime.ToString();
                        info.Extension = item.Extension;
                    }
                }
                else//不返回父级，可以返回文件
                {
                    if (item is FileInfo) //判断是文件还是文件夹
                    {
                        //文件
                        if (item.Name.Contains(".html"))
                        {
                            info.Type = 1;
                            info.Path = item.FullName;
                            info.Savepath = item.FullName.Replace(projectPath, "").Replace("\\", "/");
                            info.Name = item.Name.Replace(item.Extension, ""); ;
                            info.CreateTime = item.LastWriteTime.ToString();
                            info.Extension = item.Extension;
                            // The size in kilobytes, rounded to two decimals. Example: 3000 bytes
                            // gives 2.9296875, shown as "2.93".
                            info.Lenth = (Math.Round(((decimal)(item as FileInfo).Length) / 1024, 2)).ToString();
                        }
                    }
                    else //无法转换说明是是文件夹
                    {
                        //文件夹
                        info.Type = 0;
                        info.Path = item.FullName;
                        info.Savepath = Path.GetDirectoryName(item.FullName).Replace(projectPath, "");
                        info.Name = item.Name;
                        info.CreateTime = item.LastWriteTime.ToString();
                        info.Extension = item.Extension;
                    }
                }

                // Entries that no branch filled keep a null Path and are left out, such as
                // non-language folders in parent mode or non-html files.
                if (!string.IsNullOrEmpty(info.Path))
                {
                    list.Add(info);
                }
            }

            return JavaScriptConvert.SerializeObject(list);
        }

        #region 读文件
        /// <summary>
        /// Returns an empty string when the file is missing. Encoding.Default applies only when the
        /// file has no byte order mark; this StreamReader constructor detects one, so UTF-8 pages
        /// written with a BOM by WriteToFile read back as UTF-8.
        /// </summary>
        private static string ReadFileText(string file)
        {
            if (File.Exists(file))
            {
                using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader streamReader = new StreamReader(fileStream, Encoding.Default))
                    {
                        return streamReader.ReadToEnd();
                    }
                }
            }
            return string.Empty;
        }
        #endregion

    }
}
