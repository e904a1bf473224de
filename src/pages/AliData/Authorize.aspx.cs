/*
 * Completes a channel's authorization when the callback request arrives. On first load, the state
 * query value is read as the channel Guid and the channel is re-queried. Its app key and secret
 * build an AuthorizeManager, which extracts the authorization value from the request. The service
 * then exchanges that value for the channel's access token.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;

using Nest.Archives.Controller;
//scm service
using Nest.Archives.Interface;
using Nest.Archives.Entity;
using Netsharp.Communication.Client;
using Netsharp.Persistence;
using Netsharp.Enterprise.Archives.Entity;


namespace nest.admin.pages.AliData
{
    public partial class Authorize : BasePage
    {
        
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                NameValueCollection nvc = Request.QueryString;
                // Without a state value no channel can be identified, so only a failure alert is
                // shown.
                if (nvc["state"] != null)
                {
                    string id = nvc["state"];
                    INInventoryService service = ServiceFactory.Create<INInventoryService>();

                    SalesChannel entity = service.ReQuerySalesChannel(new Guid(id));

                    AuthorizeManager aManager = new AuthorizeManager(entity.AppKey, entity.SecretsKey);
                    string auth = aManager.GetAuth(id, Request);

                    service.GetAccessToken(entity.Id, auth);

                    AlertMsg("授权成功");

                    // The page then closes its own window.
                    Response.Write("<script language='javascript'>self.close();</script>");
                }
                else
                    AlertMsg("授权失败");
            }    
        }
    }
}
