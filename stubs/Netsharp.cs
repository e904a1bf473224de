/*
 * Stand-in for the Netsharp framework (the vendor's ORM and service client), written from its callers
 * (src/pages/AliData, src/pages/ashx/AliMa.ashx.cs, Global.asax.cs):
 *  - Netsharp.Core: Table<T> (the rows of an entity, bindable to a GridView), Set, IRow, EntityState,
 *    NetsharpException;
 *  - Netsharp.Persistence: Oql, QueryParameterCollection, IPersister<T>, PersisterFactory, DatabaseProperty.
 *    Entity T is table T of the project's PostgreSQL database (appSettings conn) and each property of a
 *    plain type is the column of the same name; an entity-valued property P is read through column "Id"+P
 *    (NSku.NInventory through NSku.IdNInventory) when Oql.Selects names "P.*";
 *  - Netsharp.Communication.Client.ServiceFactory: the in-process implementation of a service interface
 *    (stubs/Nest.Archives.cs).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Reflection;
using Netsharp.Core;
using Netsharp.Persistence;
using Npgsql;

namespace Netsharp.Communication.Client
{
    public static class ServiceFactory
    {
        public static T Create<T>()
        {
            Type type = typeof(ServiceFactory).Assembly.GetTypes().First(t => typeof(T).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
            return (T)Activator.CreateInstance(type);
        }
    }
}

namespace Netsharp.Core
{
    public enum EntityState
    {
        Persisted,
        New,
        Deleted
    }

    public interface IRow
    {
        EntityState EntityState { get; set; }
    }

    public class NetsharpException : Exception
    {
        public NetsharpException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public class Table<T> : IEnumerable<T>
    {
        private readonly List<T> rows;

        public Table(IEnumerable<T> rows, IEnumerable<string> columns)
        {
            this.rows = rows.ToList();
            Columns = columns.ToList();
        }

        /// <summary>查询的列</summary>
        public List<string> Columns { get; private set; }

        public T this[int index]
        {
            get { return rows[index]; }
        }

        /// <summary>在表尾加一个新行</summary>
        public IRow NewRow()
        {
            T row = Activator.CreateInstance<T>();
            rows.Add(row);
            return (IRow)row;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return rows.GetEnumerator();
        }
    }

    public class Set
    {
        private readonly Dictionary<Type, object> tables = new Dictionary<Type, object>();

        internal Set Add<T>(Table<T> table)
        {
            tables[typeof(T)] = table;
            return this;
        }

        public Table<T> GetTable<T>()
        {
            return (Table<T>)tables[typeof(T)];
        }
    }
}

namespace Netsharp.Persistence
{
    public class Oql
    {
        public string Selects { get; set; }
        public string Filter { get; set; }
        public QueryParameterCollection Parameters { get; set; }
    }

    public class QueryParameterCollection : IEnumerable<NpgsqlParameter>
    {
        private readonly List<NpgsqlParameter> list = new List<NpgsqlParameter>();

        public void Add(string name, object value, DbType type)
        {
            list.Add(new NpgsqlParameter(name.TrimStart('@'), type) { Value = value ?? DBNull.Value });
        }

        public IEnumerator<NpgsqlParameter> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    public class DatabaseProperty
    {
        public static DatabaseProperty DefaultDatabaseProperty
        {
            get { return new DatabaseProperty(); }
        }
    }

    public interface IPersister<T>
    {
        Table<T> QueryItems(Oql oql);
        int ExecuteNonQuery(string sql, QueryParameterCollection parameters);
    }

    public static class PersisterFactory
    {
        public static IPersister<T> Create<T>()
        {
            return new Persister<T>();
        }

        public static IPersister<T> Create<T>(DatabaseProperty database)
        {
            return new Persister<T>();
        }
    }

    internal class Persister<T> : IPersister<T>
    {
        public Table<T> QueryItems(Oql oql)
        {
            return Db.Query<T>(oql);
        }

        public int ExecuteNonQuery(string sql, QueryParameterCollection parameters)
        {
            return Db.Execute(sql, parameters);
        }
    }

    /// <summary>实体与表之间的读写 (本替身内部用)</summary>
    internal static class Db
    {
        private static readonly Type[] Plain = { typeof(string), typeof(Guid), typeof(int), typeof(long), typeof(decimal), typeof(bool), typeof(DateTime) };

        public static NpgsqlConnection Open()
        {
            NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.AppSettings["conn"]);
            conn.Open();
            return conn;
        }

        /// <summary>列属性: 普通类型 (可空亦可) 的可写属性</summary>
        public static PropertyInfo[] Columns(Type type)
        {
            return type.GetProperties().Where(p => p.CanWrite && p.Name != "EntityState" &&
                Plain.Contains(Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType)).ToArray();
        }

        public static int Execute(string sql, IEnumerable<NpgsqlParameter> parameters)
        {
            using (NpgsqlConnection conn = Open())
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange((parameters ?? new NpgsqlParameter[0]).ToArray());
                return cmd.ExecuteNonQuery();
            }
        }

        public static List<T> Select<T>(string sql, params NpgsqlParameter[] parameters)
        {
            return Select(typeof(T), sql, parameters).Cast<T>().ToList();
        }

        public static List<object> Select(Type type, string sql, IEnumerable<NpgsqlParameter> parameters)
        {
            List<object> list = new List<object>();
            PropertyInfo[] columns = Columns(type);
            using (NpgsqlConnection conn = Open())
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange((parameters ?? new NpgsqlParameter[0]).ToArray());
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object item = Activator.CreateInstance(type);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            PropertyInfo p = columns.FirstOrDefault(c => c.Name.Equals(reader.GetName(i), StringComparison.OrdinalIgnoreCase));
                            if (p != null && !reader.IsDBNull(i))
                            {
                                Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                                object value = reader.GetValue(i);
                                p.SetValue(item, t == typeof(Guid) ? new Guid(value.ToString()) : Convert.ChangeType(value, t));
                            }
                        }
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>按 Oql 查询: Selects 中 "X.*" (X 不是 T) 读入 T 的实体属性 X</summary>
        public static Table<T> Query<T>(Oql oql)
        {
            string name = typeof(T).Name;
            List<string> own = new List<string>();
            List<PropertyInfo> joins = new List<PropertyInfo>();
            foreach (string item in (oql.Selects ?? "*").Split(',').Select(s => s.Trim()))
            {
                int dot = item.IndexOf('.');
                string owner = dot < 0 ? name : item.Substring(0, dot);
                if (owner.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    own.Add(dot < 0 ? item : item.Substring(dot + 1));
                }
                else
                {
                    joins.Add(typeof(T).GetProperty(owner));
                }
            }
            string sql = "select " + string.Join(",", own) + " from " + name + (string.IsNullOrEmpty(oql.Filter) ? "" : " where " + oql.Filter);
            List<T> rows = Select(typeof(T), sql, oql.Parameters).Cast<T>().ToList();
            foreach (PropertyInfo join in joins)
            {
                PropertyInfo key = typeof(T).GetProperty("Id" + join.Name);
                foreach (T row in rows)
                {
                    join.SetValue(row, Select(join.PropertyType, "select * from " + join.PropertyType.Name + " where Id = @id",
                        new[] { new NpgsqlParameter("id", key.GetValue(row)) }).FirstOrDefault());
                }
            }
            return new Table<T>(rows, own);
        }

        /// <summary>按 EntityState 新增、删除或修改一个实体 (主键 Id); 新增时 int 主键由库生成</summary>
        public static void Save(object entity, EntityState state)
        {
            Type type = entity.GetType();
            PropertyInfo id = type.GetProperty("Id");
            List<NpgsqlParameter> ps = Columns(type).Select(p => new NpgsqlParameter(p.Name, p.GetValue(entity) ?? DBNull.Value)).ToList();
            List<string> names = ps.Select(p => p.ParameterName).Where(n => n != "Id").ToList();
            string sql;
            if (state == EntityState.Deleted)
            {
                sql = "delete from " + type.Name + " where Id = @Id";
            }
            else if (state == EntityState.New)
            {
                if (id.PropertyType != typeof(int))
                {
                    names.Insert(0, "Id");
                }
                sql = "insert into " + type.Name + " (" + string.Join(",", names) + ") values (" + string.Join(",", names.Select(n => "@" + n)) + ") returning Id";
            }
            else
            {
                sql = "update " + type.Name + " set " + string.Join(",", names.Select(n => n + " = @" + n)) + " where Id = @Id returning Id";
            }
            using (NpgsqlConnection conn = Open())
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(ps.ToArray());
                object key = cmd.ExecuteScalar();
                if (state == EntityState.New && id.PropertyType == typeof(int))
                {
                    id.SetValue(entity, Convert.ToInt32(key));
                }
            }
        }
    }
}
