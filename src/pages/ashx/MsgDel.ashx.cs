/*
 * An HTTP handler that deletes messages through the NestService SOAP client and answers with
 * plain-text "true" or "false". It reads a comma-free "idlist" for batch deletion or an "id" for a
 * single one from the posted form. It loads the newest company row and attaches a SOAP header with
 * credentials before calling DeleMsgForCms. Any exception, including an empty company table, is
 * answered with "false".
 */
using System;
using System.Web;
using System.Security.Cryptography;
using nest.admin.pages;
using nest.admin.pages.ashx;
using BusinessEntitys;
using System.Data;
using nest.admin.Class;
namespace nest.admin.pages.ashx
{
    public class MsgDel : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string result = string.Empty;
            try
            {
                nest.admin.NestService.NestService ne = new nest.admin.NestService.NestService();
                string idList = context.Request.Form["idlist"];
                string one = context.Request.Form["id"];
                // Only one row, ordered by ID descending, is requested; if no row comes back,
                // Rows[0] throws and the catch writes "false".
                string cidSql = @"<Company pagesize=""1"" needitem=""ID,CID,Xuleihao,CompanyName"" orderby=""ID desc"" />";

                DataSet dscid = (DataSet)BusinessRules.CFactory.CGetData(cidSql);
                string cid = dscid.Tables[0].Rows[0]["CID"].ToString();

                // A non-empty idlist takes precedence; id is then passed as the first argument
                // with an empty list, and otherwise idlist goes second with an empty id.
                if (!string.IsNullOrEmpty(idList))
                {
                    //批量删除

                    nest.admin.NestService.MySoapHeader header = new nest.admin.NestService.MySoapHeader();
                    header.UserID = "YOUR_SERVICE_USER";
                    header.Password = "YOUR_SERVICE_PASSWORD";
                    // The header has to be assigned to the client before each service call.
                    ne.MySoapHeaderValue = header;

                    result = ne.DeleMsgForCms("", idList);
                    // "false" is written whenever the service result contains that text anywhere;
                    // any other result, even an empty one, gives "true", and a null result throws
                    // into the catch.
                    if (result.Contains("false"))
                    {
                        context.Response.Write("false");
                    }
                    else
                    {
                        context.Response.Write("true");
                    }
                }
                else
                {
                    //单个删除
                    nest.admin.NestService.MySoapHeader header = new nest.admin.NestService.MySoapHeader();
                    header.UserID = "YOUR_SERVICE_USER";
                    header.Password = "YOUR_SERVICE_PASSWORD";
                    ne.MySoapHeaderValue = header;

                    result = ne.DeleMsgForCms(one, "");
                    if (result.Contains("false"))
                    {
                        context.Response.Write("false");
                    }
                    else
                    {
                        context.Response.Write("true");
                    }
                }

            }
            catch (Exception ex)
            {
                context.Response.Write("false");
            }

        }

        public bool IsReusable
        {
            get
            {
                // Returning false makes ASP.NET create a new handler for each request.
                return false;
            }
        }
    }
}
