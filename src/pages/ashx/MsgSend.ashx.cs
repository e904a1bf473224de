/*
 * An HTTP handler that sends a push message for the newest company and then records it. It reads
 * and trims the posted sendInfo and loads that company's CID and CompanyName. It calls PushSend
 * with the CID, the text and "MobileRubik", and only when that result contains "Succeed" does it
 * call SendMsgForCms. "True" is written only when both calls succeed. Exceptions are logged
 * through ToolClass.WriteLogs4Bug and answered with "False".
 */
using System;
using System.Web;
using System.Security.Cryptography;
using System.Text;
using nest.admin.pages;
using nest.admin.pages.ashx;
using BusinessEntitys;
using System.Data;
using nest.admin.Class;
namespace nest.admin.pages.ashx
{
    public class MsgSend : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentEncoding = System.Text.Encoding.UTF8;
            context.Response.ContentType = "text/plain";
            try
            {
                nest.admin.NestService.NestService ne = new nest.admin.NestService.NestService();

                nest.admin.NestService.MySoapHeader header = new nest.admin.NestService.MySoapHeader();
                header.UserID = "YOUR_SERVICE_USER";
                header.Password = "YOUR_SERVICE_PASSWORD";
                // The header must be on the client before PushSend and SendMsgForCms are called.
                ne.MySoapHeaderValue = header;

                // A missing sendInfo field is null, so Trim throws and the catch answers "False".
                string sendInfo = System.Web.HttpContext.Current.Request.Form["sendInfo"].Trim();

                string cidSql = @"<Company pagesize=""1"" needitem=""ID,CID,Xuleihao,CompanyName"" orderby=""ID desc"" />";

                // If the company query returns no rows, Rows[0] throws into the catch.
                DataSet dscid = (DataSet)BusinessRules.CFactory.CGetData(cidSql);
                string cid = dscid.Tables[0].Rows[0]["CID"].ToString();

                string companyName = dscid.Tables[0].Rows[0]["CompanyName"].ToString();

                // With an empty CID, nothing is written and the response body is empty.
                if (!string.IsNullOrEmpty(cid))
                {
                    string jpushRes = string.Empty;
                    jpushRes = ne.PushSend(cid, sendInfo, "MobileRubik");


                    // The message is recorded only after the push reports "Succeed"; a failed push
                    // writes "False" and leaves no record.
                    if (jpushRes.Contains("Succeed"))
                    {

                        //在cms中记录
                        jpushRes = ne.SendMsgForCms(cid, companyName, sendInfo);

                        // The recording step counts as a success only when its result contains
                        // "true".
                        if (jpushRes.Contains("true"))
                        {
                            context.Response.Write("True");
                        }
                        else
                        {
                            context.Response.Write("False");
                        }

                    }
                    else
                    {
                        context.Response.Write("False");
                    }

                }


            }
            catch (Exception ex)
            {
                // The full exception text is logged with a fixed prefix, and the client gets only
                // "False".
                ToolClass.WriteLogs4Bug("极光推送：" + ex.ToString());
                context.Response.Write("False");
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
