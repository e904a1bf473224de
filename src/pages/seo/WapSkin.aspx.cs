/*
 * Stores a skin value. Changeskin is exposed to page script through AjaxPro and overwrites
 * skin.txt under ../3g/Skinfile, relative to this page, with the given string. It reports success
 * as a bool.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using nest.admin.Class;
using AjaxPro;

namespace nest.admin.pages.seo
{
    /// <summary>
    /// WapSkin 的摘要说明
    /// </summary>
    public partial class WapSkin : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(WapSkin));
        }

        [AjaxPro.AjaxMethod]
        public bool Changeskin(string skin)
        {
            try
            {
                string wappath = Server.MapPath("../3g/Skinfile/skin.txt");
                // FileMode.Create truncates an existing file or creates a new one, so only the
                // latest value is kept. A missing Skinfile folder throws, and the method returns
                // false.
                FileStream fs = new FileStream(wappath, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                sw.Write(skin);
                sw.Flush();
                sw.Close();
                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
