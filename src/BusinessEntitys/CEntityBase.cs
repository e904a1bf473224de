/*
 * Chooses the database kind from the conn app setting on each read. A connection string that names
 * the Jet OLE DB provider, in any case, means Access; anything else, even a missing setting, means
 * SqlServer.
 */
using System.Configuration;
using CommonLibrary;

namespace BusinessEntitys
{
    public class CEntityBase
    {
        /// <summary>
        /// conn 设置为 Jet 连接串时是 Access, 否则是 SqlServer
        /// </summary>
        public static DbClientType DbClientType
        {
            get
            {
                string conn = ConfigurationManager.AppSettings["conn"] ?? string.Empty;
                return conn.IndexOf("Microsoft.Jet.OLEDB.4.0", System.StringComparison.OrdinalIgnoreCase) >= 0 ? DbClientType.Access : DbClientType.SqlServer;
            }
        }
    }
}
