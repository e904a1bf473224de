/*
 * Maps folders and files on disk to zTreeModel nodes for a file tree and carries out folder
 * operations on them. GetDefaultFiles returns one level under a path: at the site root only
 * folders named in the language list, elsewhere every subfolder followed by every file.
 * GetAllFiles fills a node for any path and, only when the running identity is an Administrator,
 * recursively attaches all folders and files beneath it. CreateFolder, MoveFilesToFolder and
 * CheckFileName report problems by setting Status false and a Message on the OperationResult they
 * receive. RenameFileName moves the path directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using nest.admin.Comm;
using System.Security.Principal;

namespace nest.admin
{
    /// <summary>
    /// ztree服务
    /// </summary>
    public class zTreeService
    {
        /// <summary>
        /// Returns null when listing is denied, and an empty list when path does not exist.
        /// </summary>
        public List<zTreeModel> GetDefaultFiles(string path)
        {
            string rootPath = HttpContext.Current.Server.MapPath("/");
            zTreeModel model = null;
            string country = string.Empty;
            System.Data.DataSet ds = new System.Data.DataSet();
            // The language list is read with DataSet.ReadXml from the LanguageList app setting or
            // its built-in default. The first table's shortName values are joined with commas,
            // e.g. "en,de,fra"; with no rows the list is empty.
            ds.ReadXml(System.Configuration.ConfigurationManager.AppSettings["LanguageList"] ?? "http://cmslibrary.example/language/language.xml");
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                var dt = ds.Tables[0];
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    country += dr["shortName"].ToString() + ",";
                }
            }
            country = country.TrimEnd(',');

            List<zTreeModel> lis = new List<zTreeModel>();
            if (Directory.Exists(path))
            {
                DirectoryInfo info = new DirectoryInfo(path);

                var dirs = info.GetDirectories();

                // The root test is an exact string comparison, so the caller must pass the path in
                // exactly the form Server.MapPath("/") returns.
                if (path == rootPath)
                {
                    //如果是根目录
                    try
                    {
                        foreach (var dir in dirs)
                        {
                            // This is a substring test on the joined list, so a folder matches
                            // when its name occurs anywhere in it; "fr" matches inside "fra".
                            if (country.Contains(dir.Name))
                            {
                                model = new zTreeModel();
                                model.pName = dir.Parent == null ? " " : dir.Parent.Name;
                                model.pFullName = dir.Parent == null ? " " : dir.Parent.FullName;
                                model.rootFullName = dir.Root.FullName;
                                model.name = dir.Name;
                                model.fullName = dir.FullName;
                                model.isParent = true;
                                lis.Add(model);
                            }
                        }
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        // A denied listing discards the partial list and returns null.
                        return null;
                    }
                }
                else
                {
                    try
                    {
                        foreach (var dir in dirs)
                        {
                            model = new zTreeModel();
                            model.pName = dir.Parent == null ? " " : dir.Parent.Name;
                            model.pFullName = dir.Parent == null ? " " : dir.Parent.FullName;
                            model.rootFullName = dir.Root.FullName;
                            model.name = dir.Name;
                            model.fullName = dir.FullName;
                            model.isParent = true;
                            lis.Add(model);
                        }
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        return null;
                    }
                }

                DirectoryInfo dirinfo = new DirectoryInfo(path);
                // Files are listed only below the root; the root level shows language folders
                // alone.
                if (path != rootPath)
                {
                    //获取文件夹下的文件文件
                    try
                    {
                        var files = dirinfo.GetFiles();
                        foreach (var file in files)
                        {
                            model = new zTreeModel();
                            model.pName = file.Directory == null ? "" : file.Directory.Name;
                            model.pFullName = file.DirectoryName;
                            model.rootFullName = file.Directory == null ? "" : file.Directory.Root.FullName;
                            model.name = file.Name;
                            model.fullName = file.FullName;
                            model.isFile = true;
                            lis.Add(model);
                        }
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        return null;
                    }
                }
            }
            return lis;
        }

        /// <summary>
        /// Fills model in place from path and also returns it. children always starts as a new
        /// empty list, and nodes get entries in it only in the Administrator branch.
        /// </summary>
        public zTreeModel GetAllFiles(zTreeModel model, string path)
        {
            DirectoryInfo info = new DirectoryInfo(path);
            model.children = new List<zTreeModel>();
            // DirectoryInfo.Exists is false for a file and for a missing path, so both are
            // described as file nodes.
            if (info.Exists)
            {
                if (info.Parent == null)
                {
                    model.pName = "";
                    model.pFullName = "";
                }
                else
                {
                    model.pName = info.Parent.Name;
                    model.pFullName = info.Parent.FullName;
                }
                model.rootFullName = info.Root.FullName;
                model.name = info.Name;
                model.fullName = info.FullName;
                model.isParent = true;
                model.open = true;
            }
            else
            {
                if (info.Parent == null)
                {
                    model.pName = "";
                    model.pFullName = "";
                }
                else
                {
                    model.pName = info.Parent.Name;
                    model.pFullName = info.Parent.FullName;
                }
                model.rootFullName = info.Root.FullName;
                model.name = info.Name;
                model.fullName = info.FullName;
                model.isParent = false;
                model.isFile = true;
            }

            #region 支持admin 读取windows系统文件

            // The check uses the Windows identity the code runs as. Without the Administrator
            // role, the node is returned with no children.
            WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
            WindowsPrincipal currentPrincipal = new WindowsPrincipal(currentUser);
            if (currentPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                if (info.Exists)
                {
                    try
                    {
                        var dirs = info.GetDirectories();
                        foreach (var dir in dirs)
                        {
                            zTreeModel m = new zTreeModel();
                            m.name = dir.Name;
                            m.fullName = dir.FullName;
                            if (dir.Parent == null)
                            {
                                m.pName = "";
                                m.pFullName = "";
                            }
                            else
                            {
                                m.pName = dir.Parent.Name;
                                m.pFullName = dir.Parent.FullName;
                            }
                            m.isParent = true;
                            m.rootFullName = dir.Root.FullName;
                            m.open = true;
                            model.children.Add(m);
                        }
                        var files = info.GetFiles();
                        foreach (var file in files)
                        {
                            zTreeModel m = new zTreeModel();
                            m.name = file.Name;
                            m.fullName = file.FullName;
                            if (file.Directory == null)
                            {
                                m.pName = "";
                                m.pFullName = "";
                            }
                            else
                            {
                                m.pName = file.Directory.Name;
                                m.pFullName = file.Directory.FullName;
                            }
                            m.isParent = false;
                            m.isFile = true;
                            m.rootFullName = file.Directory.Root.FullName;
                            model.children.Add(m);
                        }
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        // A denied listing returns null for this call. When reached through the
                        // recursion below, that result is ignored, and the child keeps whatever it
                        // was filled with before the denial.
                        return null;
                    }
                    // Each child is expanded depth-first from its own full path. File children
                    // become file nodes there and go no deeper.
                    foreach (var item in model.children)
                    {
                        GetAllFiles(item, item.fullName);
                    }

                }
            }

            #endregion

            return model;

        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="zTree"></param>
        /// <param name="operation"></param>
        public OperationResult CreateFolder(zTreeModel zTree, OperationResult operation)
        {
            // Sets Status false with a message when the folder already exists. Otherwise it
            // creates the folder and leaves operation untouched, returning the same object it was
            // given.
            DirectoryInfo info = new DirectoryInfo(zTree.fullName);
            if (info.Exists)
            {
                operation.Status = false;
                operation.Message = "文件夹已存在了哦~";
            }
            else
            {
                info.Create();
            }
            return operation;
        }

        public OperationResult DeleteFile(List<zTreeModel> zTreeModels)
        {
            OperationResult operation = new OperationResult();

            OperationResult result = new OperationResult();

            foreach (var item in zTreeModels)
            {
                if (item.isParent)
                {
                    //如果是文件夹
                    if (Directory.Exists(item.fullName))
                    {
                        DirectoryInfo dirs = new DirectoryInfo(item.fullName);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 移动文件夹
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="targetNode"></param>
        public void MoveFilesToFolder(List<zTreeModel> nodes, zTreeModel targetNode, OperationResult operation)
        {
            // Each node moves into the target folder under its own name. A missing target records
            // a failure and moves on to the next node, so Message holds only the last failure. An
            // exception from MoveTo, such as an existing destination, stops the loop with earlier
            // moves already done.
            foreach (var item in nodes)
            {
                if (item.isParent)
                {
                    //如果是文件夹
                    DirectoryInfo info = new DirectoryInfo(item.fullName);
                    if (Directory.Exists(targetNode.fullName))
                    {
                        // Paths are joined with a backslash: target "D:\site\en" and name "a.html"
                        // give "D:\site\en\a.html".
                        var destPath = targetNode.fullName + "\\" + item.name;
                        info.MoveTo(destPath);
                    }
                    else
                    {
                        operation.Status = false;
                        operation.Message = string.Format("{0}文件夹不存在啊~！", item.fullName);
                    }
                }
                else
                {
                    //文件
                    FileInfo info = new FileInfo(item.fullName);
                    if (Directory.Exists(targetNode.fullName))
                    {
                        var destPath = targetNode.fullName + "\\" + item.name;
                        info.MoveTo(destPath);
                    }
                    else
                    {
                        operation.Status = false;
                        operation.Message = string.Format("{0}文件夹不存在啊~！", item.fullName);
                    }
                }
            }
        }

        /// <summary>
        /// 检查文件名是否存在
        /// </summary>
        /// <param name="path"></param>
        /// <param name="isParent"></param>
        /// <param name="operation"></param>
        public void CheckFileName(string path, bool isParent, OperationResult operation)
        {
            // Only marks a clash; when the path is free, operation is left as the caller set it.
            if (isParent)
            {
                //如果是文件夹
                if (Directory.Exists(path))
                {
                    operation.Status = false;
                    operation.Message = "文件夹已经存在了哦！";
                }
            }
            else
            {
                //如果是文件
                if (File.Exists(path))
                {
                    operation.Status = false;
                    operation.Message = "文件已经存在了哦！";
                }
            }
        }

        /// <summary>
        /// 重命名
        /// </summary>
        /// <param name="path"></param>
        /// <param name="destPath"></param>
        /// <param name="isParent"></param>
        public void RenameFileName(string path, string destPath, bool isParent)
        {
            // Both branches move path to destPath, which must be a full path. MoveTo throws if
            // destPath already exists, a case CheckFileName can detect beforehand.
            if (isParent)
            {
                //如果是文件夹
                DirectoryInfo info = new DirectoryInfo(path);
                info.MoveTo(destPath);
            }
            else
            {
                //如果是文件
                FileInfo info = new FileInfo(path);
                info.MoveTo(destPath);
            }
        }

    }
}
