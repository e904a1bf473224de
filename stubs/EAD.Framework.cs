/*
 * Stand-in for the EAD.Framework library: written from the project's callers.
 *  - DBHandlerFactory.CreateDBHander(name): runs the caller's SQL on the named connection string
 *    of Web.config (PostgreSQL through Npgsql).
 *  - Text.Post: a posted form value ("" when missing), as posted also with QL_SQl (its only caller escapes the quotes itself).
 *  - PrimaryKey.GetHalfUnixID: a new numeric key from the Unix time.
 *  - Security: constructed by Class/Comm.cs, no member is called.
 */
using System;
using System.Configuration;
using System.Data;
using System.Threading;
using System.Web;
using Npgsql;

namespace EAD.Framework
{
    public class DBHandler
    {
        private readonly string connectionString;

        public DBHandler(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public int ExecuteNonQuery(string sql, bool isText)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(connectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.CommandType = isText ? CommandType.Text : CommandType.StoredProcedure;
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        public DataTable ExecuteDataTable(string sql, bool isText)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(connectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(cmd))
            {
                cmd.CommandType = isText ? CommandType.Text : CommandType.StoredProcedure;
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }
    }

    public static class DBHandlerFactory
    {
        public static DBHandler CreateDBHander(string name)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            if (settings == null)
            {
                throw new ConfigurationErrorsException("没有连接字符串: " + name);
            }
            return new DBHandler(settings.ConnectionString);
        }
    }

    public static class Text
    {
        public enum CheckGetEnum
        {
            None,
            QL_SQl
        }

        public static string Post(string name)
        {
            return Post(name, CheckGetEnum.None);
        }

        public static string Post(string name, CheckGetEnum check)
        {
            return HttpContext.Current.Request.Form[name] ?? string.Empty;
        }
    }

    public static class PrimaryKey
    {
        private static long last;

        /// <summary>
        /// Unix 秒数后接三位序号, 同一秒内也不重复
        /// </summary>
        public static string GetHalfUnixID()
        {
            long next = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds * 1000;
            long current;
            do
            {
                current = Interlocked.Read(ref last);
                if (next <= current)
                {
                    next = current + 1;
                }
            }
            while (Interlocked.CompareExchange(ref last, next, current) != current);
            return next.ToString();
        }
    }

    public class Security
    {
    }
}
