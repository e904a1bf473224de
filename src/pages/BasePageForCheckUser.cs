/*
 * Page base class that checks the session on every load: visitors without UserData are redirected
 * to ../index.aspx, and signed-in ones get BasePage and CFactory registered with AjaxPro so those
 * types' AJAX methods can be called from the page.
 */
using System;
using System.Web;
using AjaxPro;
using BusinessRules;


namespace nest.admin.pages
{
    public class BasePageForCheckUser : BasePage
    {
        public BasePageForCheckUser()
        {
            this.Load += new EventHandler( BasePageForCheckUser_Load );
        }
        /// <summary>
        /// 页面加载，检查是否登录用户。用于内容管理里面。
        /// </summary>
        protected void BasePageForCheckUser_Load(object sender, EventArgs e)
        {
            if ( HttpContext.Current.Session["UserData"] != null )
            {
                Utility.RegisterTypeForAjax( typeof(BasePage) , this );
                Utility.RegisterTypeForAjax( typeof(CFactory) , this );
            }
            else
            {
                Response.Redirect( "../index.aspx" );
            }
        }
    }
}
