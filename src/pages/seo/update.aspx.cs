/*
 * Template switcher for a logged-in admin. Page_Load sends requests without Session["UserData"] to
 * the reset page. Otherwise it fills DDLTemplate with the folders under /template/ and shows the
 * current template's preview image. UpdateWebTemplate, called through AjaxPro, posts the new css
 * value for the company and on success updates the cached css_color. CheckImg tests whether a file
 * exists under the site root.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using nest.admin.Class;
using AjaxPro;
using CommonLibrary;
using BusinessRules;
using System.Xml;
namespace nest.admin.pages.seo
{
    /// <summary>
    /// update 的摘要说明
    /// </summary>
    public partial class update : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserData"] == null)
            {
                // Redirect with endResponse true ends the request here, so the rest of Page_Load
                // does not run without a session.
                Response.Redirect("/pages/reset.aspx", true);
            }
            Utility.RegisterTypeForAjax(typeof(update));
            // With source=web nothing is loaded, so the list and the image keep their markup
            // state.
            if (Request.QueryString["source"] != null && Request.QueryString["source"].Equals("web"))
            {
                
            }
            else
            {
                string WAP66PATH = Server.MapPath("/") + "template/";
                DirectoryInfo Dir = new DirectoryInfo(WAP66PATH);
                foreach (DirectoryInfo info in Dir.GetDirectories())
                {
                    this.DDLTemplate.Items.Add(info.Name);
                }

                if (this.DDLTemplate.Items.Count == 0)
                {
                    curimg.Src = "/pages/images/show.jpg";
                }
                else
                {
                    // The preview falls back to /pages/images/show.jpg when no template folders
                    // exist or the current template folder has no preview.jpg.
                    if (File.Exists(Server.MapPath("/") + "/template/" + CDataCache.Company.Rows[0]["css_color"].ToString() + "/preview.jpg"))
                    {
                        curimg.Src = "/template/" + CDataCache.Company.Rows[0]["css_color"].ToString() + "/preview.jpg";
                    }
                    else
                    {
                        curimg.Src = "/pages/images/show.jpg";
                    }
                }
                // css_color is expected to match one of the listed folder names, since a
                // DropDownList does not accept a SelectedValue that is not among its items.
                this.DDLTemplate.SelectedValue = CDataCache.Company.Rows[0]["css_color"].ToString();
            }

        }

        /// <summary>
        /// 更新WEB模板
        /// </summary>
        /// <param name="css"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public bool UpdateWebTemplate(string css)
        {
            // The ReadWrite session requirement in the attribute gives this AjaxPro call access to
            // Session, which this login check needs.
            if (HttpContext.Current.Session["UserData"] == null) return false;
            XmlNode xmlnoderoot = CommonClass.GetSysXmlNode("CCommonRule");
            //数据
            XmlNode xmlnode = CommonClass.AddChildXmlNode(xmlnoderoot, "Company");
            CommonClass.AddNodeAttribute(xmlnode, "ID", CDataCache.Company.Rows[0]["id"].ToString());
            CommonClass.AddNodeAttribute(xmlnode, "css", css);
            CommonClass.AddNodeAttribute(xmlnode, "OperateType", "2");
            // The result of CPostData is cast to int, and only the value 1 is treated as success.
            int intReturnValue = (int)CFactory.CPostData(xmlnoderoot);
            ToolClass.WriteLogs4Bug("xml:<Company ID=\"" + CDataCache.Company.Rows[0]["id"].ToString() + "\" css=\"" + css + "\" OperateType=\"2\" />");
            ToolClass.WriteLogs4Bug("result:" + intReturnValue);
            if (intReturnValue == 1)
            {
                // Writing into the cached row lets the next Page_Load preview and select the new
                // template without reloading the company data.
                CDataCache.Company.Rows[0]["css_color"] = css;
                return true;
            }
            return false;
        }


        /// <summary>
        /// 验证图片是否存在
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public bool CheckImg(string path)
        {
            // The path is taken relative to the site root, for example template/blue/preview.jpg;
            // File.Exists returns false for a missing or invalid path.
            if (File.Exists(Server.MapPath("/") + path)) return true;
            return false;
        }

    }
}
