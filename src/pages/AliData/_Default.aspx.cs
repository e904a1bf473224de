/*
 * Test page that loads every NSku with its NInventory from the default database and writes each
 * inventory's OfferId on its own line of the response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Nest.Archives.Entity;
using Netsharp.Persistence;
using Netsharp.Core;
using Nest.Archives.Controller;
using BusinessEntitys;

namespace nest.admin.pages.AliData
{
    public partial class _Default : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            IPersister<NSku> persister = PersisterFactory.Create<NSku>(DatabaseProperty.DefaultDatabaseProperty);
            Oql oql=new Oql{
                Selects="NSku.*,NInventory.*"
            };
                Table<NSku> table=persister.QueryItems(oql);
                foreach (NSku item in table)
                {
                    Response.Write( item.NInventory.OfferId+"<br/>");
                }
        }
    }
}
