/*
 * Manages the schema of an Access database reached through OLE DB, using one connection string
 * that is built once from the app settings. checkField adds a text column AliOfferId to Products
 * when the Columns schema rowset shows that it is missing. GetTables reports whether an
 * AliCategory table exists. CreateMDBTable and DeleteAliType use that check so the table is
 * created only when it is absent and emptied only when it is present. Each method opens its own
 * connection.
 */
using System;
using System.Web;
using System.Configuration;
using System.Data.OleDb;
using System.Data;
namespace nest.admin.pages
{
    public class AccessHelp
    {
        /// <summary>
        /// Built once, on the class's first use: the "{0}" in the "conn" setting is replaced with
        /// the physical path of the site root, then a Jet database password clause is appended,
        /// taken from the AccessPassword setting or a fallback literal. Because it reads
        /// HttpContext.Current, that first use must happen while a request is being served.
        /// </summary>
        private static string conn = ConfigurationManager.AppSettings["conn"].ToString().Replace("{0}", HttpContext.Current.Server.MapPath("/")) + "Jet OLEDB:Database Password=" + (ConfigurationManager.AppSettings["AccessPassword"] ?? "YOUR_DB_PASSWORD") + ";";
        public static bool Additems(string field, string items)
        {
            OleDbConnection myConn = new OleDbConnection(conn);
            myConn.Open();
            string insertCmd = "INSERT INTO gg_list(typeid) values('3')";
            return false;
        }

        public static void checkField()
        {
            bool hasColumn = false;
            // Any failure, whether opening the connection, reading the schema or running the
            // ALTER, is caught and ignored, so the caller gets no signal.
            try
            {
                OleDbConnection myConn = new OleDbConnection(conn);
                myConn.Open();
                // Column schema restrictions are ordered catalog, schema, table, column, so slots
                // 2 and 3 limit the rowset to table Products and column AliOfferId; the null slots
                // match anything.
                object[] restr = new object[4];
                restr[2] = "Products";
                restr[3] = "AliOfferId";
                DataTable schemaTable = myConn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restr);

                if (schemaTable.Rows.Count == 0)
                {
                    hasColumn = false;
                }
                else
                {
                    hasColumn = true;
                }

                if (!hasColumn)
                {
                    // Runs only when the restricted rowset came back empty, so a second call finds
                    // the column and just closes the connection.
                    string alterCmd = "alter table Products add column AliOfferId text;";

                    OleDbCommand cmdalter = new OleDbCommand(alterCmd, myConn);
                    cmdalter.ExecuteNonQuery();
                    myConn.Close();
                }
                else
                {
                    myConn.Close();
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// 查询access数据库是否存在某表
        /// </summary>
        /// <returns></returns>
        public static bool GetTables()
        {
            OleDbConnection myConn = new OleDbConnection(conn);
            myConn.Open();
            int iCount = 0;
            // Setting the fourth restriction, TABLE_TYPE, to "TABLE" limits the rowset to user
            // tables, leaving out views and system tables.
            DataTable schemaTable = myConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
            if (schemaTable != null)
            {
                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    string str = schemaTable.Rows[i]["TABLE_NAME"].ToString();
                    // This is an exact, case-sensitive string match on the table name.
                    if (str == "AliCategory")
                    {
                        iCount++;
                    }
                }
            }
            myConn.Close();
            // The result is true when at least one schema row matched the name.
            if (iCount == 0)
                return false;
            return true;

        }

        public static void CreateMDBTable()
        {
            // GetTables opens and closes its own connection before this method opens a second one.
            if (!GetTables())
            {
                OleDbConnection myConn = new OleDbConnection(conn);
                myConn.Open();
                // Creates AliCategory with an identity ID primary key, bit flags defaulting to
                // False, int fields defaulting to 0 and varchar(50) text fields defaulting to an
                // empty string.
                string createCmd = "CREATE TABLE AliCategory(ID int identity(1,1) not null,supportMixWholesale bit default False,applySpu bit default False,supportSKUPrice bit default False,supportOnlineTrade bit default False,batchPost bit default False,spuPriceExt bit default False,leaf bit default False,applyRealPrice bit default False,tradeType int default 0,catsId int default 0,catsName varchar(50) default '',parentCats varchar(50) default '',catsDescription varchar(50) default '',primary key(ID))";

                OleDbCommand cmd = new OleDbCommand(createCmd, myConn);
                cmd.ExecuteNonQuery();
                myConn.Close();
            }
        }

        public static void DeleteAliType()
        {
            if (GetTables())
            {
                OleDbConnection myConn = new OleDbConnection(conn);
                myConn.Open();
                // Removes every row but keeps the table, so CreateMDBTable will not need to run
                // again.
                string deleteCmd = "delete from AliCategory";
                OleDbCommand cmddel = new OleDbCommand(deleteCmd, myConn);
                cmddel.ExecuteNonQuery();
                myConn.Close();
            }
        }
    }
}
