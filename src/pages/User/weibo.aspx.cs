/*
 * Binds an external account to this site. checkuser fetches XML from an external check URL with
 * the trimmed, URL-encoded user and password and writes it as a DataSet to the file /qyweibo.
 * Page_Load and getbinduser read that file back to get the bound username, and delbinduser deletes
 * it to unbind. Page_Load also registers a startup script that hides the btnSave element.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxPro;
using System.Web.SessionState;
using System.Net;
using System.IO;
using System.Data;
using System.Xml;

namespace nest.admin.pages.User
{
    public class weibo : System.Web.UI.Page
    {
        public string UserName = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            string path = HttpContext.Current.Server.MapPath("/qyweibo");
            // Without the file no account is bound and UserName stays empty.
            if (File.Exists(path))
            {
                DataSet ds = new DataSet();
                // ReadXml infers the schema from the file, so username is read from the first row
                // of the first table.
                ds.ReadXml(path);
                if (ds != null && ds.Tables.Count > 0)
                {
                    UserName = ds.Tables[0].Rows[0]["username"].ToString();
                }
            }
            Utility.RegisterTypeForAjax(typeof(weibo));
            ClientScript.RegisterStartupScript(GetType(), "load", "<script>$('btnSave').style.display = 'none';</script>");
        }

        [AjaxMethod]
        public bool checkuser(string user, string pass)
        {
            try
            {
                using (WebClient webclient = new WebClient())
                {
                    DataSet ds = new DataSet();
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // Prohibiting DTDs makes a reply containing one throw, which the catch turns
                    // into false.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    using (XmlReader reader = XmlReader.Create("http://t.weibo-partner.example/links/checkuser.aspx?user=" + HttpUtility.UrlEncode(user.Trim()) + "&pass=" + HttpUtility.UrlEncode(pass.Trim()), settings))
                    {
                        ds.ReadXml(reader);
                    }
                    // The file is overwritten with whatever XML came back, so true means the fetch
                    // and save worked, not that the reply names a valid user.
                    ds.WriteXml(HttpContext.Current.Server.MapPath("/qyweibo"));
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        [AjaxMethod]
        public DataSet getbinduser()
        {
            try
            {
                string path = HttpContext.Current.Server.MapPath("/qyweibo");
                DataSet ds = new DataSet();
                ds.ReadXml(path);
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Sets UserName only on this AJAX call's page instance; the caller receives
                    // the DataSet itself.
                    UserName = ds.Tables[0].Rows[0]["username"].ToString();
                }
                return ds;
            }
            catch
            {
                // A missing or unreadable file returns null to the client.
                return null;
            }
        }
        [AjaxMethod]
        public bool delbinduser()
        {
            try
            {
                string path = HttpContext.Current.Server.MapPath("/qyweibo");
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                // Returns true also when there was no file to delete.
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
