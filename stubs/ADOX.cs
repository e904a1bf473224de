/*
 * Stand-in for the COM interop libraries ADODB and ADOX (Microsoft ADO / ADO Extensions for Access),
 * as called by pages/Products/ProPicShow (creating the Access table Attachment):
 *  - ADODB.Connection.Open(connectionString, user, password, options): opens an OLE DB connection
 *    (System.Data.OleDb) with the given connection string.
 *  - ADOX.Catalog / Table / Column / Keys / Columns / Properties: the table model; appending a table to
 *    the catalog's Tables runs CREATE TABLE in Jet SQL on the catalog's ActiveConnection (column types
 *    INTEGER / COUNTER for AutoIncrement / DATETIME / VARCHAR(n), primary key constraint).
 *  The OLE DB provider (Microsoft.Jet.OLEDB.4.0) itself is not there on this platform: Open then fails
 *  the way a missing provider does.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace ADODB
{
    public class Connection
    {
        internal OleDbConnection Inner { get; private set; }

        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            Inner = new OleDbConnection(ConnectionString);
            Inner.Open();
        }
    }
}

namespace ADOX
{
    public enum DataTypeEnum
    {
        adInteger = 3,
        adDate = 7,
        adVarChar = 200
    }

    public enum KeyTypeEnum
    {
        adKeyPrimary = 1
    }

    public class Catalog
    {
        public Catalog()
        {
            Tables = new Tables(this);
        }

        public object ActiveConnection { get; set; }

        public Tables Tables { get; private set; }
    }

    public class Tables
    {
        private readonly Catalog catalog;

        internal Tables(Catalog catalog)
        {
            this.catalog = catalog;
        }

        /// <summary>CREATE TABLE 执行在目录的连接上</summary>
        public void Append(object Item)
        {
            Table table = (Table)Item;
            List<string> parts = table.Columns.Items.Select(c => "[" + c.Name + "] " + c.SqlType()).ToList();
            foreach (Key key in table.Keys.Items)
            {
                parts.Add("CONSTRAINT [" + key.Name + "] PRIMARY KEY ([" + key.Column + "])");
            }
            ADODB.Connection conn = (ADODB.Connection)catalog.ActiveConnection;
            using (OleDbCommand cmd = new OleDbCommand("CREATE TABLE [" + table.Name + "] (" + string.Join(", ", parts) + ")", conn.Inner))
            {
                cmd.ExecuteNonQuery();
            }
        }
    }

    public class Table
    {
        public Table()
        {
            Keys = new Keys();
            Columns = new Columns();
        }

        public Catalog ParentCatalog { get; set; }

        public string Name { get; set; }

        public Keys Keys { get; private set; }

        public Columns Columns { get; private set; }
    }

    internal class Key
    {
        public string Name;
        public string Column;
    }

    public class Keys
    {
        internal readonly List<Key> Items = new List<Key>();

        public void Append(object Item, KeyTypeEnum Type, object Column, string RelatedTable, string RelatedColumn)
        {
            Items.Add(new Key { Name = Item.ToString(), Column = Column.ToString() });
        }
    }

    public class Columns
    {
        internal readonly List<Column> Items = new List<Column>();

        public void Append(object Item, DataTypeEnum Type, int DefinedSize)
        {
            Column column = (Column)Item;
            column.Type = Type;
            column.DefinedSize = DefinedSize;
            Items.Add(column);
        }
    }

    public class Column
    {
        public Column()
        {
            Properties = new Properties();
        }

        public Catalog ParentCatalog { get; set; }

        public DataTypeEnum Type { get; set; }

        public string Name { get; set; }

        public int DefinedSize { get; set; }

        public Properties Properties { get; private set; }

        internal string SqlType()
        {
            switch (Type)
            {
                case DataTypeEnum.adInteger:
                    return true.Equals(Properties["AutoIncrement"].Value) ? "COUNTER" : "INTEGER";
                case DataTypeEnum.adDate:
                    return "DATETIME";
                default:
                    return "VARCHAR(" + DefinedSize + ")";
            }
        }
    }

    public class Properties
    {
        private readonly Dictionary<string, Property> items = new Dictionary<string, Property>();

        public Property this[string name]
        {
            get
            {
                Property p;
                if (!items.TryGetValue(name, out p))
                {
                    p = new Property();
                    items[name] = p;
                }
                return p;
            }
        }
    }

    public class Property
    {
        public object Value { get; set; }
    }
}
