/*
 * Base page for wap4g pages: the constructor registers itself and CFactory with AjaxPro, two AJAX
 * methods return the last recorded exception message and the current identity, and OnPreInit stops
 * any request without session UserData by sending a script that alerts and moves the top window to
 * login.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using AjaxPro;
using BusinessRules;
using CommonLibrary;
using System.Web.SessionState;


namespace nest.admin.pages.wap4g.Class
{
    public class BasePage : System.Web.UI.Page
    {
        public BasePage()
        {
            Utility.RegisterTypeForAjax(typeof(BasePage), this);
            Utility.RegisterTypeForAjax(typeof(CFactory), this);
        }

        [AjaxMethod]
        public object GetExceptionInfo()
        {
            Exception error = ExceptionHelper.Exception;
            // A recorded error is returned as a line break followed by its message; with none the
            // client gets "no message".
            return error == null ? "no message" : "\r\n" + error.Message;
        }

        [AjaxMethod]
        public object GetIdentity()
        {
            return CommonLibrary.CommonClass.Identity;
        }

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
            //判断是否为空登录
            if (Session["UserData"] == null)
            {
                Response.Write("<script>alert('登录超时，请重新登录！');window.top.location.replace('login.aspx');</script>");
                // Ending the response in PreInit stops the rest of the page from running and
                // rendering.
                Response.End();
            }
        }
    }
}
