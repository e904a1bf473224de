/*
 * Sends any logged-in user whose ID is not 1 to modi_pw_edit.aspx with their own ID and
 * type=editpassword; the user with ID 1 stays on this page.
 */
using System;
using System.Data;
using System.Drawing.Drawing2D;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using CommonLibrary;
using BusinessEntitys;
using BusinessRules;
using nest.admin.Class;
using System.Web.UI.WebControls;

namespace nest.admin.pages.User
{
    public class modi_pw : BasePage
    {
        protected GridView GridView;
        protected WebControl.UI.myNavigater Navigater;

        protected void Page_Load(object sender, EventArgs e)
        {
            //判断是否超级管理员
            if (Session["UserData"] != null)
            {
                DataRow row = (DataRow)Session["UserData"];
                // int.Parse expects the session row's ID to be a whole number; a non-numeric value
                // throws here.
                if (int.Parse(row["ID"].ToString()) != 1)
                {
                    // The true argument ends the response at once.
                    Response.Redirect("modi_pw_edit.aspx?id=" + row["ID"] + "&type=editpassword", true);
                }
            }
        }
    }
}
