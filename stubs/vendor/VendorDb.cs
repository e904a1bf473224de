// 替身: 厂商平台服务器的数据访问。厂商原来用 SQL Server (库 NestB2B, purchasedata, sq_nest360r ...),
// 这里它的表在同一个 PostgreSQL 库里 (vendor.sql)。调用方发来的是 SQL Server 的 SQL, 这里只改写
// 调用方实际用到的几种 SQL Server 写法:
//   [name] -> name, [db].[dbo]. 前缀去掉, "delete X where" -> "delete from X where",
//   "if exists (select ...) update ... else insert ..." -> 先执行 select, 再执行两句中的一句。
// 字符串常量 ('...') 里的内容原样不动。
using System;
using System.Configuration;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace vendor
{
    public static class VendorDb
    {
        static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["vendor"].ConnectionString; }
        }

        /// <summary>执行查询, 结果表名为 tableName</summary>
        public static DataTable Query(string sql, string tableName, params NpgsqlParameter[] parameters)
        {
            DataTable dt = new DataTable(tableName);
            using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd))
                {
                    da.Fill(dt);
                }
            }
            return dt;
        }

        /// <summary>执行带参数的命令 (本服务自己拼的 SQL), 返回第一行第一列 (没有时为 null)</summary>
        public static object Scalar(string sql, params NpgsqlParameter[] parameters)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>文本参数 (null 为 DBNull)</summary>
        public static NpgsqlParameter Text(string name, string value)
        {
            return new NpgsqlParameter(name, NpgsqlDbType.Text) { Value = (object)value ?? DBNull.Value };
        }

        /// <summary>执行调用方给的 SQL Server 语句, 返回影响行数</summary>
        public static int Execute(string sql)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString))
            {
                conn.Open();
                string condition, then, otherwise;
                if (SplitIfExists(sql, out condition, out then, out otherwise))
                {
                    using (NpgsqlTransaction tran = conn.BeginTransaction())
                    {
                        bool exists;
                        using (NpgsqlCommand cmd = new NpgsqlCommand(ToPostgres(condition), conn, tran))
                        using (NpgsqlDataReader reader = cmd.ExecuteReader())
                        {
                            exists = reader.Read();
                        }
                        int n = 0;
                        string chosen = exists ? then : otherwise;
                        if (chosen != null)
                        {
                            using (NpgsqlCommand cmd = new NpgsqlCommand(ToPostgres(chosen), conn, tran))
                            {
                                n = cmd.ExecuteNonQuery();
                            }
                        }
                        tran.Commit();
                        return n;
                    }
                }
                using (NpgsqlCommand cmd = new NpgsqlCommand(ToPostgres(sql), conn))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        static readonly Regex DbPrefix = new Regex(@"\[\w+\]\s*\.\s*\[dbo\]\s*\.\s*", RegexOptions.IgnoreCase);
        static readonly Regex Bracketed = new Regex(@"\[(\w+)\]");
        static readonly Regex DeleteWithoutFrom = new Regex(@"\bdelete\s+(?!from\b)(\w+)(\s+where\b)", RegexOptions.IgnoreCase);

        /// <summary>把 SQL Server 的写法改成 PostgreSQL 的 (只改字符串常量以外的部分)</summary>
        public static string ToPostgres(string sql)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (i < sql.Length)
            {
                int q = sql.IndexOf('\'', i);
                if (q < 0) q = sql.Length;
                sb.Append(ConvertCode(sql.Substring(i, q - i)));
                if (q >= sql.Length) break;
                int end = LiteralEnd(sql, q);
                sb.Append(sql, q, end - q);
                i = end;
            }
            return sb.ToString();
        }

        static string ConvertCode(string code)
        {
            code = DbPrefix.Replace(code, "");
            code = Bracketed.Replace(code, "$1");
            code = DeleteWithoutFrom.Replace(code, "delete from $1$2");
            return code;
        }

        /// <summary>start 处是开头的单引号, 返回结尾单引号之后的位置 ('' 是转义)</summary>
        static int LiteralEnd(string sql, int start)
        {
            int i = start + 1;
            while (i < sql.Length)
            {
                if (sql[i] == '\'')
                {
                    if (i + 1 < sql.Length && sql[i + 1] == '\'') { i += 2; continue; }
                    return i + 1;
                }
                i++;
            }
            return sql.Length;
        }

        static readonly Regex IfExists = new Regex(@"^\s*if\s+exists\s*\(", RegexOptions.IgnoreCase);

        /// <summary>拆开 "if exists (select ...) 语句1 else 语句2"</summary>
        static bool SplitIfExists(string sql, out string condition, out string then, out string otherwise)
        {
            condition = then = otherwise = null;
            Match m = IfExists.Match(sql);
            if (!m.Success) return false;
            int open = m.Index + m.Length - 1;
            int close = -1, depth = 0;
            for (int i = open; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') { i = LiteralEnd(sql, i) - 1; continue; }
                if (c == '(') depth++;
                else if (c == ')' && --depth == 0) { close = i; break; }
            }
            if (close < 0) return false;
            int elseAt = -1;
            depth = 0;
            for (int i = close + 1; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') { i = LiteralEnd(sql, i) - 1; continue; }
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && string.Compare(sql, i, "else", 0, 4, StringComparison.OrdinalIgnoreCase) == 0
                    && (i == 0 || !IsWordChar(sql[i - 1])) && (i + 4 >= sql.Length || !IsWordChar(sql[i + 4])))
                {
                    elseAt = i;
                    break;
                }
            }
            condition = sql.Substring(open + 1, close - open - 1);
            if (elseAt < 0)
            {
                then = sql.Substring(close + 1);
            }
            else
            {
                then = sql.Substring(close + 1, elseAt - close - 1);
                otherwise = sql.Substring(elseAt + 4);
            }
            return true;
        }

        static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }
    }
}
