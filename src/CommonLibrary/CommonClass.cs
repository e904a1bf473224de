/*
 * Shared data-layer pieces: the database kind, static holders for the last exception and last
 * inserted ID, and helpers that build the XML element trees CFactory turns into SQL.
 */
using System;
using System.Xml;

namespace CommonLibrary
{
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DbClientType
    {
        Access,
        SqlServer
    }

    /// <summary>
    /// 异常类型
    /// </summary>
    public enum ExceptionType
    {
        LoginError = -1
    }

    /// <summary>
    /// 数据层最近一次的异常
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// Static, so one value for the whole process; CFactory sets it only on failure, so it can
        /// hold an older exception after a later success.
        /// </summary>
        public static Exception Exception { get; set; }
    }

    /// <summary>
    /// 构造数据层查询/命令 XML 的公共方法
    /// </summary>
    public static class CommonClass
    {
        /// <summary>
        /// 最近一次插入产生的 ID
        /// </summary>
        public static string Identity { get; set; }

        public static XmlNode GetSysXmlNode(string name)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.CreateElement(name);
            doc.AppendChild(node);
            return node;
        }

        public static XmlNode AddChildXmlNode(XmlNode parent, string name)
        {
            // The parent must belong to a document, as nodes from GetSysXmlNode do. For example,
            // GetSysXmlNode("query"), AddChildXmlNode(q, "News") and AddNodeAttribute(news,
            // "title", "a") give <query><News title="a"/></query>.
            XmlNode node = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(node);
            return node;
        }

        public static void AddNodeAttribute(XmlNode node, string name, string value)
        {
            ((XmlElement)node).SetAttribute(name, value);
        }
    }
}
