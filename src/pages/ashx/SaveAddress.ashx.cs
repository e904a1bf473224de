/*
 * Stores the lng and lat query values as a single line, lng,lat, in pages/company/CompanyMap.txt,
 * replacing any earlier content. It then writes back a success or failure message.
 */
using System.Web;
using System.IO;
namespace nest.admin.pages.ashx
{
    public class SaveAddress : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // A missing lng or lat makes ToString throw before the file is touched. Only
            // IOException is caught below, so this error does not become the failure message.
            string lng = context.Request.QueryString["lng"].ToString();
            string lat = context.Request.QueryString["lat"].ToString();
            string Msg = string.Empty;
            try
            {
                FileStream fs = new FileStream(context.Server.MapPath("~/pages/company/CompanyMap.txt"), FileMode.Create, FileAccess.Write);
                // The line is written in the server's default encoding.
                StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Default);
                string Dizhi = lng + "," + lat;
                sw.WriteLine(Dizhi); sw.Close();
                Msg = "数据保存成功！";
            }
            catch (IOException)
            {
                Msg = "数据保存失败！";
            }
            context.Response.Write(Msg);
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
