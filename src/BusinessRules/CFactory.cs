/*
 * Turns XML elements into parameterized PostgreSQL statements run through Npgsql. Entities splits
 * the root into entity elements, and BuildSelect or BuildCommand turns each one into a command.
 * Column names in those commands are checked against Identifier, and column kinds come from the
 * per-table ColumnTypes cache. CGetData fills one DataTable per distinct element name on one
 * connection, and CPostData runs all commands in one transaction. Failures are not thrown to
 * callers: the exception goes to ExceptionHelper.Exception and the method returns null or 0.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using CommonLibrary;
using Npgsql;
using NpgsqlTypes;

namespace BusinessRules
{
    /// <summary>
    /// 数据层: 把调用方的 XML 查询/命令转换为 SQL 执行。
    /// 根元素 = 表; needitem = 查询列; orderby = 排序; pagesize/pageindex = 分页; 其余属性 = 条件
    /// (以 = 开头为精确匹配, 文本列为包含匹配, 其他列为相等; ids = ID 列表; SearchTitle = 标题/名称)。
    /// 容器元素 (query/common/CCommonRule...) 下的每个表各得一张表, 按先后; 同一表的再次查询, 其行并入已填的那张表。
    /// OperateType: 1 新增, 2 按 ID 修改, 3 按 ID 删除; 同一根下的命令在一个事务中执行。
    /// </summary>
    public class CFactory
    {
        /// <summary>
        /// A bare identifier is a letter or underscore followed by letters, digits or underscores,
        /// so names with dots, quotes, spaces or schema prefixes are rejected.
        /// </summary>
        private static readonly Regex Identifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");
        private static readonly string[] Reserved = { "needitem", "orderby", "pagesize", "pageindex", "operatetype" };
        private static readonly string[] TitleColumns = { "title", "productname", "typename", "companyname", "name" };
        /// <summary>
        /// Process-wide cache from a lowercased table name to that table's lowercased column names
        /// and data types. Entries are added on first use and never removed, so schema changes made
        /// while running are not seen.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> columnTypes = new Dictionary<string, Dictionary<string, string>>();

        [AjaxPro.AjaxMethod]
        public static object CGetData(string xml)
        {
            return CGetData(xml, string.Empty);
        }

        public static object CGetData(string xml, string dbName)
        {
            try
            {
                return CGetData(Parse(xml), dbName);
            }
            catch (Exception ex)
            {
                ExceptionHelper.Exception = ex;
                return null;
            }
        }

        public static object CGetData(XmlNode xmlNode, string dbName)
        {
            try
            {
                // All results share one DataSet on one open connection; filled maps each element
                // name to the table already created for it.
                DataSet ds = new DataSet();
                Dictionary<string, DataTable> filled = new Dictionary<string, DataTable>();
                using (NpgsqlConnection conn = Open())
                {
                    foreach (XmlElement element in Entities(xmlNode))
                    {
                        using (NpgsqlCommand cmd = BuildSelect(conn, element))
                        using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(cmd))
                        {
                            DataTable table;
                            if (!filled.TryGetValue(element.Name, out table))
                            {
                                // Tables are named in order of first appearance. With
                                // <query><Product/><News/><Product/></query>, Product fills
                                // "Table" and News fills "Table1". The second Product query then
                                // appends its rows to "Table" instead of creating a third table.
                                table = filled[element.Name] = ds.Tables.Add(ds.Tables.Count == 0 ? "Table" : "Table" + ds.Tables.Count);
                            }
                            adapter.Fill(table);
                        }
                    }
                }
                return ds;
            }
            catch (Exception ex)
            {
                ExceptionHelper.Exception = ex;
                return null;
            }
        }

        [AjaxPro.AjaxMethod]
        public static object CPostData(string xml)
        {
            try
            {
                return CPostData(Parse(xml));
            }
            catch (Exception ex)
            {
                ExceptionHelper.Exception = ex;
                return 0;
            }
        }

        public static object CPostData(XmlNode xmlNode)
        {
            try
            {
                // Disposing a transaction that was not committed rolls it back. So an exception in
                // any command undoes all earlier commands of the batch before 0 is returned.
                using (NpgsqlConnection conn = Open())
                using (NpgsqlTransaction tran = conn.BeginTransaction())
                {
                    string identity = null;
                    foreach (XmlElement element in Entities(xmlNode))
                    {
                        using (NpgsqlCommand cmd = BuildCommand(conn, element))
                        {
                            cmd.Transaction = tran;
                            object id = cmd.ExecuteScalar();
                            // Only inserts end in "returning id", so identity ends as the ID from
                            // the last insert in the batch; OperateType is compared
                            // case-sensitively here.
                            if (element.GetAttribute("OperateType") == "1" && id != null)
                            {
                                identity = id.ToString();
                            }
                        }
                    }
                    tran.Commit();
                    // CommonClass.Identity changes only after a successful commit that included an
                    // insert; otherwise it keeps its earlier value.
                    if (identity != null)
                    {
                        CommonClass.Identity = identity;
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                ExceptionHelper.Exception = ex;
                return 0;
            }
        }

        private static XmlNode Parse(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc.DocumentElement;
        }

        private static NpgsqlConnection Open()
        {
            NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.AppSettings["conn"]);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// 根元素有子元素时每个子元素是一个实体, 否则根元素本身是实体
        /// </summary>
        private static List<XmlElement> Entities(XmlNode node)
        {
            List<XmlElement> list = new List<XmlElement>();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlElement)
                {
                    list.Add((XmlElement)child);
                }
            }
            // Text and other non-element children are ignored. For example, <News title="a"/> is
            // one entity named News, while <query><News/><Product/></query> gives two entities and
            // query is not used as a table.
            if (list.Count == 0)
            {
                list.Add((XmlElement)node);
            }
            return list;
        }

        private static NpgsqlCommand BuildSelect(NpgsqlConnection conn, XmlElement element)
        {
            // The element name is the table name. It is validated here, and ColumnTypes then
            // throws if the current schema has no such table; unquoted in the SQL, it folds to
            // lowercase like the cache key.
            string table = Name(element.Name);
            Dictionary<string, string> types = ColumnTypes(conn, table);
            NpgsqlCommand cmd = new NpgsqlCommand();
            cmd.Connection = conn;
            List<string> where = new List<string>();
            foreach (XmlAttribute attr in element.Attributes)
            {
                string name = attr.Name;
                string value = attr.Value;
                // These names are skipped case-insensitively, but below their values are read
                // through GetAttribute with the exact lowercase spellings.
                if (Array.IndexOf(Reserved, name.ToLowerInvariant()) >= 0)
                {
                    continue;
                }
                if (name.Equals("ids", StringComparison.OrdinalIgnoreCase))
                {
                    List<string> ps = new List<string>();
                    // "3, 5,,7" gives id in (@p0,@p1,@p2). A list with no IDs gives 1=0, so the
                    // query returns no rows rather than all rows.
                    foreach (string id in value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        ps.Add(Add(cmd, id.Trim(), NpgsqlDbType.Unknown));
                    }
                    where.Add(ps.Count == 0 ? "1=0" : "id in (" + string.Join(",", ps.ToArray()) + ")");
                    continue;
                }
                if (name.Equals("SearchTitle", StringComparison.OrdinalIgnoreCase))
                {
                    // SearchTitle becomes the first of TitleColumns the table has, e.g.
                    // productname for a table without title; if it has none of them, title is used
                    // as is.
                    name = Array.Find(TitleColumns, c => types.ContainsKey(c)) ?? "title";
                }
                // Called only for its check: a name that is not a bare identifier throws, because
                // the name is written into the SQL text, not passed as a parameter.
                Name(name);
                // "=5" gives name = @p with value 5 on any column. title="abc" on a text column
                // gives ilike with %abc%, and an empty value there still adds ilike '%%', which
                // matches every non-null value. Other columns use equality, and an empty value on
                // them adds no condition.
                if (value.StartsWith("="))
                {
                    where.Add(name + " = " + Add(cmd, value.Substring(1), NpgsqlDbType.Unknown));
                }
                else if (IsText(types, name))
                {
                    where.Add(name + " ilike " + Add(cmd, "%" + value + "%", NpgsqlDbType.Text));
                }
                else if (value != string.Empty)
                {
                    where.Add(name + " = " + Add(cmd, value, NpgsqlDbType.Unknown));
                }
            }
            string needitem = element.GetAttribute("needitem");
            // A blank or missing needitem selects every column; otherwise its text becomes the
            // select list.
            StringBuilder sql = new StringBuilder("select " + (needitem.Trim() == string.Empty ? "*" : needitem) + " from " + table);
            if (where.Count > 0)
            {
                sql.Append(" where " + string.Join(" and ", where.ToArray()));
            }
            string orderby = element.GetAttribute("orderby");
            if (orderby.Trim() != string.Empty)
            {
                sql.Append(" order by " + orderby);
            }
            int pagesize;
            // Paging applies only for a positive pagesize. pagesize="10" with pageindex="3" gives
            // limit 10 offset 20, and a missing or invalid pageindex counts as page 1.
            if (int.TryParse(element.GetAttribute("pagesize"), out pagesize) && pagesize > 0)
            {
                int pageindex;
                if (!int.TryParse(element.GetAttribute("pageindex"), out pageindex) || pageindex < 1)
                {
                    pageindex = 1;
                }
                sql.Append(" limit " + pagesize + " offset " + (pageindex - 1) * pagesize);
            }
            cmd.CommandText = sql.ToString();
            return cmd;
        }

        private static NpgsqlCommand BuildCommand(NpgsqlConnection conn, XmlElement element)
        {
            string table = Name(element.Name);
            Dictionary<string, string> types = ColumnTypes(conn, table);
            NpgsqlCommand cmd = new NpgsqlCommand();
            cmd.Connection = conn;
            string operateType = element.GetAttribute("OperateType");
            string id = null;
            List<string> columns = new List<string>();
            List<string> values = new List<string>();
            foreach (XmlAttribute attr in element.Attributes)
            {
                if (attr.Name == "OperateType")
                {
                    continue;
                }
                // For update and delete, the ID attribute in any case is the row key, not a column
                // to set. For an insert it is written like any other column.
                if (attr.Name.Equals("ID", StringComparison.OrdinalIgnoreCase) && operateType != "1")
                {
                    id = attr.Value;
                    continue;
                }
                columns.Add(Name(attr.Name));
                // An empty value on a non-text column becomes SQL null, while a text column gets
                // an empty string. Other values become parameters, typed Text for text columns and
                // left for the server to infer otherwise.
                values.Add(attr.Value == string.Empty && !IsText(types, attr.Name)
                    ? "null"
                    : Add(cmd, attr.Value, IsText(types, attr.Name) ? NpgsqlDbType.Text : NpgsqlDbType.Unknown));
            }
            switch (operateType)
            {
                case "1":
                    // An insert with no attributes besides OperateType uses default values; both
                    // forms need an id column for "returning id".
                    cmd.CommandText = columns.Count == 0
                        ? "insert into " + table + " default values returning id"
                        : "insert into " + table + " (" + string.Join(",", columns.ToArray()) + ") values (" + string.Join(",", values.ToArray()) + ") returning id";
                    break;
                case "2":
                    List<string> sets = new List<string>();
                    for (int i = 0; i < columns.Count; i++)
                    {
                        sets.Add(columns[i] + " = " + values[i]);
                    }
                    // An update without an ID or without any column to set throws before reaching
                    // the database, and CPostData then rolls back the whole batch.
                    if (id == null || sets.Count == 0)
                    {
                        throw new ArgumentException("修改需要 ID 和至少一列: " + element.OuterXml);
                    }
                    cmd.CommandText = "update " + table + " set " + string.Join(",", sets.ToArray()) + " where id = " + Add(cmd, id, NpgsqlDbType.Unknown);
                    break;
                case "3":
                    if (id == null)
                    {
                        throw new ArgumentException("删除需要 ID: " + element.OuterXml);
                    }
                    cmd.CommandText = "delete from " + table + " where id = " + Add(cmd, id, NpgsqlDbType.Unknown);
                    break;
                default:
                    throw new ArgumentException("未知的 OperateType: " + element.OuterXml);
            }
            return cmd;
        }

        private static string Add(NpgsqlCommand cmd, string value, NpgsqlDbType type)
        {
            // Names follow the current parameter count, so successive calls give p0, p1, p2 within
            // one command and never clash; the "@p0" form is what goes into the SQL text.
            string name = "p" + cmd.Parameters.Count;
            cmd.Parameters.Add(new NpgsqlParameter(name, type) { Value = value });
            return "@" + name;
        }

        private static string Name(string name)
        {
            if (!Identifier.IsMatch(name))
            {
                throw new ArgumentException("非法的名称: " + name);
            }
            return name;
        }

        private static bool IsText(Dictionary<string, string> types, string column)
        {
            string type;
            // Only columns found in the table count. "text", "character varying" and "character"
            // are text, while an unknown column or "integer" is not.
            return types.TryGetValue(column.ToLowerInvariant(), out type) && (type == "text" || type.StartsWith("character"));
        }

        /// <summary>
        /// 表的列名(小写)与类型
        /// </summary>
        private static Dictionary<string, string> ColumnTypes(NpgsqlConnection conn, string table)
        {
            string key = table.ToLowerInvariant();
            // The lock covers only the lookup and the store, so two first calls for one table may
            // both query the schema; the later store replaces an equal result.
            lock (columnTypes)
            {
                Dictionary<string, string> types;
                if (columnTypes.TryGetValue(key, out types))
                {
                    return types;
                }
            }
            Dictionary<string, string> result = new Dictionary<string, string>();
            using (NpgsqlCommand cmd = new NpgsqlCommand("select column_name, data_type from information_schema.columns where table_schema = current_schema() and table_name = @t", conn))
            {
                cmd.Parameters.AddWithValue("t", key);
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result[reader.GetString(0).ToLowerInvariant()] = reader.GetString(1);
                    }
                }
            }
            // No rows means no such table in the current schema, and the error stops the query or
            // batch before any SQL for it is built.
            if (result.Count == 0)
            {
                throw new ArgumentException("表不存在: " + table);
            }
            lock (columnTypes)
            {
                columnTypes[key] = result;
            }
            return result;
        }
    }
}
