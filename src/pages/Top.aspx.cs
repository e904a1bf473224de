/*
 * Backs the top frame: Page_Load sends a visitor without session UserData to reset.aspx, otherwise
 * it shows the user name. Check4g picks a path prefix from whether a 4g folder exists under the
 * application root. Searchzzfw, called through AjaxPro, posts the newest Company row's CID,
 * Xuleihao and Url to an external web service and caches the returned text in session under
 * zzfwHtml, a key that desktop.aspx also fills.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using AjaxPro;
using BusinessRules;
using nest.admin.Class;

namespace nest.admin.pages
{
    public class Top : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl uname;

        public string menuimage = ConfigurationManager.AppSettings["menuimage"] == null ? "http://menu.cms-vendor.example" : "http://" + ConfigurationManager.AppSettings["menuimage"].Replace("http://", "");
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(Top));
            //判断是否为空登录
            if (Session["UserData"] == null)
            {
                // The true argument ends the response, so the UserData cast below is not reached
                // without a login.
                Response.Redirect("reset.aspx", true);
            }
            DataRow row = (DataRow)Session["UserData"];
            uname.InnerText = row["UserName"].ToString();
        }
        /// <summary>
        /// 3G和4g的标志
        /// </summary>
        public static string Check4g()
        {
            // Defaults to "/3g/" and changes to "/4g/" only when that folder exists on disk.
            string result = "/3g/";

            string Ppath = HttpContext.Current.Request.PhysicalApplicationPath;
            if (System.IO.Directory.Exists(Ppath + "/4g"))
                result = "/4g/";
            return result;
        }
        /// <summary>
        /// 造星放外链接
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Searchzzfw()
        {
            DataSet ds = new DataSet();
            string result = string.Empty;
            try
            {
                if (Session["zzfwHtml"] == null)
                {
                    // A query node for CFactory.CGetData asking for the newest Company row
                    // (ordered by ID descending, one row).
                    string sql = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao,CompanyName,Url\" orderby=\"ID desc\" />";
                    ds = (DataSet)CFactory.CGetData(sql);
                    if (ds != null)
                    {
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            string cid = ds.Tables[0].Rows[0]["CID"].ToString();
                            string xlh = ds.Tables[0].Rows[0]["Xuleihao"].ToString();
                            string url = ds.Tables[0].Rows[0]["Url"].ToString();
                            result = HttpHelper.HttpPost("http://outlink.vendor-service.example/WebService/webapi.ashx", "cid=" + cid + "&xlh=" + xlh + "&url=" + url);
                            // Any reply containing "html" in any case is treated as unusable and
                            // blanked; the blank is still cached, so the service is not called
                            // again in this session.
                            if (result.ToLower().Contains("html"))
                            {
                                result = string.Empty;
                            }
                            Session["zzfwHtml"] = result;
                        }
                    }
                }
                else
                {
                    // Cached value from an earlier call in this session, or the one desktop.aspx
                    // stored.
                    result = Session["zzfwHtml"].ToString();
                }
                return result;
            }
            catch (Exception ex)
            {
                // Failures are logged and the caller gets whatever result held, empty if the error
                // came before the post returned.
                ToolClass.WriteLogs4Bug("========zzfw读取异常：" + ex.ToString());
                return result;
            }
        }
    }
}
