/*
 * Builds the user's desktop. Page_Load sends a visitor without session UserData to reset.aspx. It
 * compares the first Users row's password with a fixed value and, unless a cookie named nest
 * exists, registers a call to the calshow() script. Next it reads the newest Company row into
 * cidzz, xlhzz and Urlzz, binds up to 5 read messages for that company, decrypts the Xuleihao into
 * xlh and loads version info into session. Then it downloads update notes and the newest version
 * number from a configured URL, reads the local version file, and starts a thread that fills the
 * session zzfwHtml cache the same way Top.Searchzzfw does.
 */
using BusinessRules;
using nest.admin.Class;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace nest.admin.pages.User
{
    public class desktop : System.Web.UI.Page
    {
        protected HtmlGenericControl popLayer;
        protected HtmlGenericControl laymain;
        protected HtmlForm form1;
        protected Repeater retData;
        protected HtmlGenericControl nomessage;
        protected HtmlGenericControl hasmessage;

        public string userName = string.Empty;
        public string UpdateMsg = string.Empty;
        public string NewVersion = string.Empty;
        public string CurrentVersion = string.Empty;
        public string xlh = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {

            if (Session["UserData"] == null)
            {
                // Redirect with true ends the response, so the rest of Page_Load runs only with a
                // logged-in session.
                Response.Redirect("/pages/reset.aspx", true);
            }
            else
            {
                DataRow row = (DataRow)Session["UserData"];
                userName = row["UserName"].ToString();
            }

            //初始化密码弹出层
            DataSet ds = (DataSet)CFactory.CGetData("<Users pagesize=\"1\" needitem=\"Pwd\" orderby=\"ID\" />");
            // ordered by ID with one row, so this is the password of the user with the lowest ID.
            pwdmsg = ds.Tables[0].Rows[0][0].ToString();
            bool realpwd = true;

            //判断是否满足条件
            if (pwdmsg == "nestcms")
            {
                realpwd = true;
            }
            else
            {
                realpwd = false;
            }

            // A nest cookie suppresses the popup even when the password matches.
            if (System.Web.HttpContext.Current.Request.Cookies != null)
            {
                if (System.Web.HttpContext.Current.Request.Cookies["nest"] != null)
                {
                    realpwd = false;
                }
            }

            if (realpwd)
            {
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "mysc", "calshow()", true);
            }

            //初始化站内消息
            //第一步，先获取当前用户的公司ID
            string sql_company = "<Company pagesize=\"1\" needitem=\"CID,Xuleihao,Url\" orderby=\"ID desc\" />";
            using (DataSet ds_company = (DataSet)(CFactory.CGetData(sql_company)))
            {
                // Positions follow needitem: 0 is CID, 1 Xuleihao, 2 Url; the background thread
                // below reads these fields.
                cidzz = ds_company.Tables[0].Rows[0][0].ToString();
                xlhzz = ds_company.Tables[0].Rows[0][1].ToString();
                Urlzz = ds_company.Tables[0].Rows[0][2].ToString();
                string cid = ds_company.Tables[0].Rows[0][0].ToString();
                //第二步，调取消息视图中的数据,每次只显示最近最新的5条
                WebReference.Service1 se = new WebReference.Service1();
                //查询已读取的消息
                using (DataSet ds_msg = (DataSet)se.AllSeach_Data("v_messageleft", "*", 5, 1, "where IsRead=1" + " and CompanyID=" + cid, "createtime", "1", "<service-key>"))
                {
                    // A null data set or an empty first table shows the no-message panel instead
                    // of the list.
                    if (ds_msg != null && ds_msg.Tables[0].Rows.Count > 0)
                    {
                        hasmessage.Visible = true;
                        nomessage.Visible = false;
                        retData.DataSource = ds_msg.Tables[0];
                    }
                    else
                    {
                        hasmessage.Visible = false;
                        nomessage.Visible = true;
                        retData.DataSource = null;
                    }
                }
                // Bound in both branches; a null source renders no items.
                retData.DataBind();
                // xlh must be set before GetVersionInfo, which passes it to GetOrderInfo.
                xlh = SecurityClass.DecryptString(ds_company.Tables[0].Rows[0][1].ToString());
                GetVersionInfo();
            }

            using (WebClient client = new WebClient())
            {
                try
                {
                    // Only WebException is caught, so an unreachable update server leaves
                    // UpdateMsg and NewVersion empty while other errors still propagate.
                    UpdateMsg = client.DownloadString(Properties.Settings.Default.UpdateServiceUrl + "updateinfo.txt");
                    NewVersion = client.DownloadString(Properties.Settings.Default.UpdateServiceUrl + "version.txt");
                }
                catch (WebException)
                {
                }
            }
            // CurrentVersion stays empty when the local version file is missing.
            if (File.Exists(Server.MapPath("/pages/seo/version.txt")))
            {
                using (StreamReader sr = new StreamReader(Server.MapPath("/pages/seo/version.txt"), Encoding.GetEncoding("GB2312")))
                {
                    CurrentVersion = sr.ReadToEnd();
                }
            }
            // The post runs on its own thread so the page does not wait for the external service;
            // it uses this page's Session and the zz fields set above.
            new Thread(new ThreadStart(() =>
            {
                try
                {
                    string result = string.Empty;
                    if (Session["zzfwHtml"] == null)
                    {
                        result = HttpHelper.HttpPost("http://outlink.vendor-service.example/WebService/webapi.ashx", "cid=" + cidzz + "&xlh=" + xlhzz + "&url=" + Urlzz);
                        // Replies containing "html" in any case are blanked, and the blank is
                        // still cached so later calls skip the post.
                        if (result.ToLower().Contains("html"))
                        {
                            result = string.Empty;
                        }
                        Session["zzfwHtml"] = result;
                    }
                }
                catch (Exception)
                {
                }
            })).Start();
        }

        /// <summary>
        /// 造型帝国外链
        /// </summary>
        public string cidzz = string.Empty;
        public string xlhzz = string.Empty;
        public string Urlzz = string.Empty;
        public string pwdmsg = string.Empty;

        /// <summary>
        /// Loads the version info if needed and returns the session copy; every path through
        /// GetVersionInfo stores an object, so this is not null.
        /// </summary>
        public VersionInfo _VersionInfo
        {
            get
            {
                GetVersionInfo();
                return (VersionInfo)this.Session["version"];
            }
        }

        private void GetVersionInfo()
        {
            // Cached for the session: once stored, even the empty placeholder from a failed call
            // is kept and the service is not asked again.
            if (this.Session["version"] == null)
            {
                try
                {
                    NestService.NestService ser = new NestService.NestService();
                    NestService.MySoapHeader mh = new NestService.MySoapHeader();
                    mh.UserID = "<soap-user>";
                    mh.Password = "<soap-password>";
                    ser.MySoapHeaderValue = mh;
                    DataTable dt = ser.GetOrderInfo(xlh);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        string versionname = dt.Rows[0]["tname"].ToString();
                        // Dates are parsed from their string form and reformatted, e.g. an otime
                        // of 3 March 2021 becomes "2021-03-03"; a value that cannot be parsed
                        // falls into the catch.
                        string starttime = Convert.ToDateTime(dt.Rows[0]["otime"].ToString()).ToString("yyyy-MM-dd");
                        string endtime = Convert.ToDateTime(dt.Rows[0]["endtime"].ToString()).ToString("yyyy-MM-dd");
                        Session["version"] = new VersionInfo() { versionname = versionname, endtime = endtime, starttime = starttime };
                    }
                    else
                    {
                        // No order rows gives an object with empty strings rather than null.
                        Session["version"] = new VersionInfo() { versionname = "", endtime = "", starttime = "" };
                    }
                }
                catch (Exception)
                {
                    // Any service or parse failure stores the same empty object.
                    Session["version"] = new VersionInfo() { versionname = "", endtime = "", starttime = "" };
                }
            }
        }
    }

    /// <summary>
    /// Plain holder for the order's version name and start and end dates, kept in session under
    /// "version".
    /// </summary>
    public class VersionInfo
    {
        public string versionname = string.Empty;
        public string starttime = string.Empty;
        public string endtime = string.Empty;
    }
}
