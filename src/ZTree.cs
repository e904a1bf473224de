/*
 * Plain data holders that CmsTranslate fills and serializes to JSON for the file browser and the
 * tree view. FileBrowserInfo is one row of a flat directory listing. zTreeDefaultBaseModel wraps
 * the starting directory. zTreeModel is a tree node whose children list can hold more zTreeModel
 * nodes, so a tree of any depth hangs from one base model. The lower-case property names on the
 * tree classes become the JSON keys the client reads. OperationResult pairs a success flag with a
 * message.
 */
using System.Collections.Generic;

namespace nest.admin
{

    /// <summary>
    /// BindFileList fills Type, Path, Savepath, Name, CreateTime and Extension for each entry, and
    /// Lenth only for files. It drops an entry whose Path stays empty.
    /// </summary>
    public class FileBrowserInfo
    {
        /// <summary>
        /// 0 marks a folder and 1 marks a file, as set in BindFileList.
        /// </summary>
        private int _type;
        /// <summary>
        /// 文件类型  1、文件  0、文件夹
        /// </summary>
        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }
        private string _name;
        /// <summary>
        /// 文件名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private int _size;
        /// <summary>
        /// 文件大小
        /// </summary>
        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }
        private string _path;
        /// <summary>
        /// 文件存储地址
        /// </summary>
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        private string _createTime;
        /// <summary>
        /// 时间
        /// </summary>
        public string CreateTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }

        private string _extension;
        /// <summary>
        /// 文件后缀
        /// </summary>
        public string Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }

        /// <summary>
        /// Holds the file size in kilobytes as text, rounded to two decimals. BindFileList fills
        /// this for files instead of the numeric Size.
        /// </summary>
        private string _lenth;
        /// <summary>
        /// 文件长度
        /// </summary>
        public string Lenth
        {
            get { return _lenth; }
            set { _lenth = value; }
        }
        /// <summary>
        /// A path relative to the site root. For files it is the file's own path with forward
        /// slashes. For folders it is the parent directory, with backslashes kept.
        /// </summary>
        private string _savepath;
        /// <summary>
        /// 保存的相对路径
        /// </summary>
        public string Savepath
        {
            get { return _savepath; }
            set { _savepath = value; }
        }
    }


    /// <summary>
    /// 操作结果类
    /// </summary>
    public class OperationResult
    {
        /// <summary>
        /// A new result reports success with an empty message until a caller sets these.
        /// </summary>
        private bool _status = true;
        private string _message = string.Empty;
        public bool Status
        {
            set { _status = value; }
            get { return _status; }
        }
        public string Message
        {
            set { _message = value; }
            get { return _message; }
        }
    }

    /// <summary>
    /// 默认加载的根（文件）
    /// </summary>
    public class zTreeDefaultBaseModel
    {
        /// <summary>
        /// Created in the constructor, so children is an empty list rather than null unless a
        /// caller assigns null through the setter.
        /// </summary>
        private List<zTreeModel> _children = null;

        public zTreeDefaultBaseModel()
        {
            _children = new List<zTreeModel>();
        }

        /// <summary>
        /// 指定加载的根
        /// </summary>
        public string rootFullName { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 全路径
        /// </summary>
        public string fullName { get; set; }

        /// <summary>
        /// Defaults to true, so the starting directory is shown expanded. zTreeModel.open defaults
        /// to false instead.
        /// </summary>
        private bool _open = true;
        /// <summary>
        /// 是否展开
        /// </summary>
        public bool open
        {
            get { return _open; }
            set { _open = value; }
        }
        /// <summary>
        /// 是否是父节点
        /// </summary>
        public bool topNode { get; set; }
        /// <summary>
        /// 子节点
        /// </summary>
        public List<zTreeModel> children
        {
            get { return _children; }
            set { _children = value; }
        }
    }

    /// <summary>
    /// 一级目录树
    /// </summary>
    public class zTreeModel
    {
        /// <summary>
        /// A new node starts with isParent false and an empty children list.
        /// </summary>
        public zTreeModel()
        {
            _isPrent = false;
            _children = new List<zTreeModel>();
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string rootFullName { get; set; }
        public string pName { get; set; }

        public string pFullName { get; set; }

        public string fullName { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        private bool _isPrent;
        /// <summary>
        /// 是否有子集
        /// </summary>
        public bool isParent
        {
            get { return _isPrent; }
            set { _isPrent = value; }
        }

        /// <summary>
        /// 是否是父节点
        /// </summary>
        public bool topNode { get; set; }

        /// <summary>
        /// 是否文件
        /// </summary>
        public bool isFile { get; set; }

        /// <summary>
        /// Auto-property defaulting to false, unlike the base model's open, which starts as true.
        /// </summary>
        public bool open { get; set; }

        private List<zTreeModel> _children = null;
        /// <summary>
        /// 子节点
        /// </summary>
        public List<zTreeModel> children
        {
            get
            {
                return _children;
            }
            set
            {
                _children = value;
            }
        }
    }

}
