/*
 * Edit form for one inventory item. On first load it shows the name, price and amount that
 * InventoryPage.aspx passes in the query string. On submit it sends the changes to the inventory
 * service for the channel in idChannel, then returns the browser to the inventory list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Netsharp.Communication.Client;
using Nest.Archives.Interface;
using Nest.Archives.Entity;
using Netsharp.Enterprise.Archives.Entity;

namespace nest.admin.pages.AliData
{
    public class ModifyOffers : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.TextBox txtPriceRange;
        protected System.Web.UI.WebControls.TextBox txtAmount;
        protected System.Web.UI.WebControls.Button tbModify;
        protected System.Web.UI.WebControls.Button tbReturn;

        INInventoryService service = ServiceFactory.Create<INInventoryService>();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Filled only on the first request, so values the user typed survive the postback.
            if (!IsPostBack)
            {
                string idChannel = Request["idChannel"].ToString();
                string ninventoryid = Request["ninventoryid"].ToString();
                string name = Request["name"].ToString();
                string pricerange = Request["pricerange"].ToString();
                string amount = Request["amount"].ToString();

                txtName.Text = name;
                txtPriceRange.Text = pricerange;
                txtAmount.Text = amount;
            }
        }

        protected void tbModify_Click(object sender, EventArgs e)
        {
            string idChannel = Request["idChannel"].ToString();
            string ninventoryid = Request["ninventoryid"].ToString();
            SalesChannel channel = service.ReQuerySalesChannel(new Guid(idChannel));
            // The name box's text goes to the service as the product group argument and the amount
            // box as the per-package amount. The fourth argument is null, so the price box's value
            // is not sent.
            string productGroupId = txtName.Text;
            string aliAmtofEachPackage = txtAmount.Text;
            
            try
            {
                string result = service.ModifyOffers(channel, ninventoryid, productGroupId, null, aliAmtofEachPackage);
                // The channel id is URL-encoded and then escaped for the JavaScript string that
                // sends the browser back to the list page.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('修改完成!');window.location.href='InventoryPage.aspx?idChannel=" + HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(idChannel)) + "'</script>");
            }
            catch
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('修改失败!')</script>");
            }
        }
      
        protected void tbReturn_Click(object sender, EventArgs e)
        {
            // Returns to the list page for the same channel id.
            Response.Redirect("InventoryPage.aspx?idChannel=" + Request["idChannel"].ToString());
        }
    }
}
