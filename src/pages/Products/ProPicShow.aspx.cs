/*
 * On every load, reads the company record into hidden fields for the company id and site URL, and
 * puts the image-server base address from app settings into a third hidden field. On the first
 * request only, it makes sure an Attachment table exists in the database named by the "conn"
 * setting. For a Jet connection string, GetTables inspects the OLE DB schema and, when the table
 * is missing, CreateAccessTable builds it through ADOX. For any other string it sends SQL Server a
 * guarded CREATE TABLE. Both paths define the same eleven columns, with ID as the auto-increment
 * primary key.
 */
using System;
using System.Configuration;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data;
using ADOX;


namespace nest.admin.pages.Products
{
    public partial class ProPicShow : BasePage
    {

        /// <summary>
        /// Company id taken from the first company row; it stays empty when GetCompanyInfo returns
        /// no rows.
        /// </summary>
        private string cid = string.Empty;

        protected HtmlForm form1;
        protected HtmlInputHidden hdCid;
        protected HtmlInputHidden hdPicUrl;
        protected HtmlInputHidden hdSiteUrl;

        protected void Page_Load(object sender, EventArgs e)
        {
            DataSet ds = GetCompanyInfo();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count >0)
            {
                // Only the first row of the first table is read, so that table must contain "CID"
                // and "Url" columns.
                cid = ds.Tables[0].Rows[0]["CID"].ToString();
                hdCid.Value = cid;
                hdSiteUrl.Value = ds.Tables[0].Rows[0]["Url"].ToString();
            }

            // Falls back to a built-in address only when the cmsimgshow key is absent; an empty
            // setting is used as it stands.
            string imgsever = ConfigurationManager.AppSettings["cmsimgshow"] == null ? "http://cmsimgshow.example/" : ConfigurationManager.AppSettings["cmsimgshow"];
            hdPicUrl.Value = imgsever;

            // The schema check runs on the initial request only, so postbacks never touch the
            // database here.
            if (!IsPostBack)
            {
                string strConn = ConfigurationManager.AppSettings["conn"].ToString();
                // The provider is chosen by a substring test on the connection string; anything
                // without the Jet provider name is treated as SQL Server.
                if (strConn.Contains("Microsoft.Jet.OLEDB.4.0"))
                {
                    // The "{0}" placeholder is replaced with the site root's physical path minus
                    // its trailing backslash, and then the Jet password clause is appended. The
                    // configured string must therefore end with ";" for the appended clause to
                    // parse as a separate key.
                    OleDbConnection Conn = new OleDbConnection(strConn.Replace("{0}", HttpContext.Current.Server.MapPath("/").TrimEnd('\\')) + "Jet OLEDB:Database Password=" + (ConfigurationManager.AppSettings["AccessPassword"] ?? "DB_PASSWORD") + ";");
                    try
                    {
                        // GetTables opens and closes the connection itself, so CreateAccessTable
                        // receives a closed connection and opens it again.
                        if (!GetTables(Conn))
                        {
                            CreateAccessTable(Conn);
                        }
                    }
                    catch (Exception ee)
                    {
                        // Any failure while checking or creating the table is written into the
                        // page output instead of propagating.
                        Response.Write(ee.ToString());
                    }

                }
                else
                {
                    SqlConnection Conn = new SqlConnection(strConn);

                    string strtable = " CREATE TABLE Attachment(ID INT IDENTITY(1,1) NOT NULL PRIMARY KEY,RefTableName NVARCHAR(50) NOT NULL,RefTableID INT NOT NULL,AttachName NVARCHAR(100) NOT NULL,AttachExt nvarchar(50) NOT NULL,AttachPath nvarchar(100) NOT NULL,AddTime DATETIME NOT NULL,AttachType INT NOT NULL,Remark nvarchar (500) NOT NULL,IsDel INT NOT NULL,AttachOldName nvarchar(100) NOT NULL)";
                    // The NOT EXISTS test on sysobjects (TYPE 'U' = user table) turns the CREATE
                    // into a no-op when Attachment already exists, so repeated first loads do not
                    // fail on an existing table.
                    string strsql = "IF NOT EXISTS(SELECT * FROM sysobjects WHERE NAME='Attachment' AND TYPE='U')" + strtable;
                    SqlCommand cmd = new SqlCommand(strsql, Conn);

                    try
                    {
                        Conn.Open();
                        cmd.ExecuteNonQuery();

                    }
                    catch (SqlException)
                    {

                    }
                    finally
                    {
                        // Command and connection are released in finally, so they are closed
                        // whether or not the statement succeeds.
                        cmd.Dispose();
                        Conn.Close();
                    }
                }

            }
        }

        /// <summary>
        /// Returns true when at least one user table named exactly "Attachment" (ordinal,
        /// case-sensitive comparison) is listed. It opens the connection on entry and closes it
        /// before returning, so the caller must pass a closed connection.
        /// </summary>
        public bool GetTables(OleDbConnection conn)
        {
            conn.Open();
            int tableFlag = 0;
            // The fourth restriction slot is TABLE_TYPE; "TABLE" filters out views and system
            // tables.
            DataTable schemaTable = conn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
            if (schemaTable != null)
            {
                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    string strTableName = schemaTable.Rows[i]["TABLE_NAME"].ToString();
                    if (strTableName == "Attachment")
                    {
                        tableFlag++;
                    }
                }
            }
            conn.Close();
            if (tableFlag == 0) return false;
            else return true;
        }

        /// <summary>
        /// 创建access数据库Attachment的表
        /// </summary>
        /// <param name="con"></param>
        private void CreateAccessTable(OleDbConnection con)
        {
            // The DDL runs over a separate ADODB connection opened with the same string; the OleDb
            // connection is only opened and closed around it. The resulting schema mirrors the SQL
            // Server one, except that Remark is limited to 255 characters instead of 500.
            ADOX.Catalog cat = new ADOX.Catalog();

            con.Open();
            ADODB.Connection myADOConnection = new ADODB.Connection();
            // The -1 options argument leaves ADODB connect options unspecified.
            myADOConnection.Open(con.ConnectionString, null, null, -1);
            cat.ActiveConnection = myADOConnection;

            Table tbl = new Table();
            tbl.ParentCatalog = cat;
            tbl.Name = "Attachment";


            //添加列
            Column Column1 = new Column();
            // Each column gets its ParentCatalog before its Properties are read, because ADOX
            // resolves provider-specific properties such as "AutoIncrement" through the catalog.
            Column1.ParentCatalog = cat;
            //初始化
            Column1.Type = ADOX.DataTypeEnum.adInteger;
            //int
            Column1.Name = "ID";
            //字段名
            Column1.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
            ////是否为空
            Column1.Properties["AutoIncrement"].Value = true;
            //自增1
            Column Column2 = new Column();
            Column2.ParentCatalog = cat;
            // Text columns get no Type here; their type and size come from the Columns.Append
            // calls further down.
            Column2.Name = "RefTableName";
            Column2.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
            Column Column3 = new Column();
            Column3.ParentCatalog = cat;
            Column3.Type = ADOX.DataTypeEnum.adInteger;
            Column3.Name = "RefTableID";
            Column3.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
            Column Column4 = new Column();
            Column4.ParentCatalog = cat;
            Column4.Name = "AttachName";
            Column4.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
            Column Column5 = new Column();
            Column5.ParentCatalog = cat;
            Column5.Name = "AttachExt";
            Column5.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
            Column Column6 = new Column();
            Column6.ParentCatalog = cat;
            Column6.Name = "AttachPath";
            Column6.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
            Column Column7 = new Column();
            Column7.ParentCatalog = cat;
            Column7.Type = ADOX.DataTypeEnum.adDate;
            Column7.Name = "AddTime";
            Column7.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
            Column Column8 = new Column();
            Column8.ParentCatalog = cat;
            Column8.Type = ADOX.DataTypeEnum.adInteger;
            Column8.Name = "AttachType";
            Column8.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
            Column Column9 = new Column();
            Column9.ParentCatalog = cat;
            Column9.Name = "Remark";
            Column9.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
            Column Column10 = new Column();
            Column10.ParentCatalog = cat;
            Column10.Type = ADOX.DataTypeEnum.adInteger;
            Column10.Name = "IsDel";
            Column10.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
            Column Column11 = new Column();
            Column11.ParentCatalog = cat;
            Column11.Name = "AttachOldName";
            Column11.Properties["Jet OLEDB:Allow Zero Length"].Value = false;
            //设为主键
            tbl.Keys.Append("PrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, "ID", "", "");

            //把列添加到表里
            tbl.Columns.Append(Column1, DataTypeEnum.adInteger, 0);
            // Append supplies each column's type and defined size. The sizes match the SQL Server
            // definition: 50 for RefTableName and AttachExt, 100 for the name and path columns.
            tbl.Columns.Append(Column2, DataTypeEnum.adVarChar, 50);
            tbl.Columns.Append(Column3, DataTypeEnum.adInteger, 0);
            tbl.Columns.Append(Column4, DataTypeEnum.adVarChar, 100);
            tbl.Columns.Append(Column5, DataTypeEnum.adVarChar, 50);
            tbl.Columns.Append(Column6, DataTypeEnum.adVarChar, 100);
            tbl.Columns.Append(Column7, DataTypeEnum.adDate, 0);
            tbl.Columns.Append(Column8, DataTypeEnum.adInteger, 0);
            tbl.Columns.Append(Column9, DataTypeEnum.adVarChar, 255);
            tbl.Columns.Append(Column10, DataTypeEnum.adInteger, 0);
            tbl.Columns.Append(Column11, DataTypeEnum.adVarChar, 100);

            //添加这个表到数据库
            cat.Tables.Append(tbl);

            //释放对象
            System.Runtime.InteropServices.Marshal.ReleaseComObject(tbl);
            // The COM wrappers for the table and catalog are released explicitly, and the
            // finalizer wait plus collect then frees any remaining wrappers before the request
            // ends.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(cat);
            tbl = null;
            cat = null;
            con.Close();

            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

    }
}
