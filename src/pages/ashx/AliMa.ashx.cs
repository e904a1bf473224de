/*
 * HTTP handler that dispatches on the posted flag field. For authorize, it asks the inventory
 * service whether the sales channel with the posted id already has authority. If not, the
 * inventory controller starts authorization and writes its own response; otherwise the handler
 * writes HadAuthority. IsReusable is false, so each request gets a new handler.
 */
using System;
using System.Web;
using Nest.Archives.Controller;
using Nest.Archives.Interface;
using Netsharp.Communication.Client;

namespace nest.admin.pages.ashx
{
    public class AliMa : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string flag = HttpContext.Current.Request.Form["flag"];
            switch (flag)
            {
                case "authorize":
                    {
                        string oldUrl = HttpContext.Current.Request.Form["oldUrl"];
                        string id = HttpContext.Current.Request.Form["id"];
                        INInventoryService service = ServiceFactory.Create<INInventoryService>();
                        // The posted id must be Guid text; a missing or malformed id makes the
                        // Guid constructor throw.
                        if (!service.HadAuthority(new Guid(id)))
                        {
                            NInventoryController controller = new NInventoryController();
                            controller.AuthorizeRequest(id, context.Request, context.Response);
                        }
                        else
                        {
                            context.Response.Write("HadAuthority");
                        }
                        break;
                    }
                default:
                    {
                        // Any other flag, or no flag at all, gets the plain text Err.
                        context.Response.Write("Err");
                        break;
                    }
            }
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
