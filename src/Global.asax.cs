/*
 * Handles application-level events: at startup, change monitoring of subdirectories is switched
 * off through reflection. Every unhandled error is written to the Windows Application event log,
 * and a 404 then serves the site's index page. checkTimer_Elapsed has the inventory service
 * refresh the access tokens of all sales channels. Once the session is there, Session["userName"] is
 * given the user name of the logged-in Session["UserData"] (the logins write only UserData), and the
 * other lifecycle handlers are empty.
 */
using System;
using System.Data;
using System.Reflection;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using Nest.Archives.Interface;
using Netsharp.Communication.Client;


namespace nest.admin
{
    public class Global : System.Web.HttpApplication
    {
        // 每小时刷新一次所有渠道的访问令牌
        private static readonly System.Timers.Timer checkTimer = new System.Timers.Timer(3600000);

        protected void Application_Start(object sender, EventArgs e)
        {
            checkTimer.Elapsed += checkTimer_Elapsed;
            checkTimer.Start();
            // Reaches the non-public FileChangesMonitor of HttpRuntime and calls StopMonitoring on
            // its _dirMonSubdirs monitor, so that monitor stops watching changes inside
            // subfolders; these member names are internal to System.Web, so the lookups depend on
            // its internal layout.
            PropertyInfo p = typeof(System.Web.HttpRuntime).GetProperty("FileChangesMonitor", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            if (p == null) return; // Mono 的 HttpRuntime 没有 FileChangesMonitor
            object o = p.GetValue(null, null);
            FieldInfo f = o.GetType().GetField("_dirMonSubdirs", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
            object monitor = f.GetValue(o);
            MethodInfo m = monitor.GetType().GetMethod("StopMonitoring", BindingFlags.Instance | BindingFlags.NonPublic);
            m.Invoke(monitor, new object[] { });
        }

        protected void Session_Start(object sender, EventArgs e)
        {

        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {

        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {

        }

        protected void Application_PostAcquireRequestState(object sender, EventArgs e)
        {
            // 登录只写 Session["UserData"]; NestUp、ValideLogin、PurchaseOrder 读 Session["userName"]
            if (Context.Session != null && Session["UserData"] != null)
                Session["userName"] = ((DataRow)Session["UserData"])["UserName"].ToString();
        }

        protected void Application_Error(object sender, EventArgs e)
        {
            // 错误信息组织为字符串
            string msg = "\n\nURL:\n http://localhost/"
            + Request.Path
            + "\n\nMESSAGE:\n "
            + Server.GetLastError().Message
            + "\n\nSTACK TRACE:\n"
            + Server.GetLastError().StackTrace;
            // 加载事件日志源
            string logName = "Application";
            // The Application source is created only when it is missing, and the entry is then
            // written under it as an error.
            if (!System.Diagnostics.EventLog.SourceExists(logName))
            {
                System.Diagnostics.EventLog.CreateEventSource(logName, logName);
            }
            // 加载事件日志
            System.Diagnostics.EventLog log = new System.Diagnostics.EventLog();
            log.Source = logName;
            // 载入信息
            log.WriteEntry(msg, System.Diagnostics.EventLogEntryType.Error);

            // 系统级报错信息（404等等）
            // 如果你判断是404错误，充定向到404页面
            Exception objErr = Server.GetLastError();
            // Only an HttpException with code 404 is handled further; Server.Transfer serves
            // /index.html on the server side without a client redirect, and true keeps the form
            // data.
            if (objErr is HttpException)
            {
                if (((HttpException)objErr).GetHttpCode() == 404)
                    Server.Transfer("/index.html", true);
            }
        }

        protected void Session_End(object sender, EventArgs e)
        {

        }

        protected void Application_End(object sender, EventArgs e)
        {
        }
        private void checkTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            INInventoryService _service = ServiceFactory.Create<INInventoryService>();
            // Refreshes the access tokens of every sales channel in one service call.
            _service.RefreshAllSalesChannelAccessToken();
        }
    }
}
