/*
 * Without an id request value, Page_Load fills a hidden field with all non-deleted user names
 * joined by '|'. CheckLoginData, called through AjaxPro, queries Users by name, password and
 * IsDel=0. It returns 3 when no data set comes back, 0 when no user matches, and otherwise stores
 * the row in session UserData and returns the int saved earlier under session flag.
 */
using System;
using System.Data;
using System.Drawing.Drawing2D;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using AjaxPro;
using System.Xml;

using CommonLibrary;
using BusinessEntitys;
using BusinessRules;
using nest.admin.Class;

using System.Web.UI.WebControls;
namespace nest.admin.pages.User
{
    public class modi_pw_edit : BasePage
    {
        protected HtmlInputHidden hiddenusers;

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(modi_pw_edit));
            Utility.RegisterEnumForAjax(typeof(CommonLibrary.ExceptionType));
            // The name list is built only when no id is given; with an id the hidden field keeps
            // its markup value.
            if (string.IsNullOrEmpty(Request["id"]))
            {
                using (DataSet userDs = (DataSet)(CFactory.CGetData("<Users IsDel=\"0\"/>")))
                {
                    string names = string.Empty;
                    foreach (DataRow row in userDs.Tables[0].Rows)
                    {
                        // Each name is followed by '|': users a and b give "a|b|".
                        names = names + row["UserName"] + "|";
                    }
                    hiddenusers.Value = names;
                }
            }
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public int CheckLoginData(string UserID, string Password)
        {
            XmlNode xn = CommonClass.GetSysXmlNode("Users");
            // Name and password values get an "=" prefix while IsDel does not; how the prefix is
            // read is up to CommonClass and CFactory.
            CommonClass.AddNodeAttribute(xn, "UserName", "=" + UserID);
            CommonClass.AddNodeAttribute(xn, "Pwd", "=" + Password);
            CommonClass.AddNodeAttribute(xn, "IsDel", "0");
            using (DataSet ds = (DataSet)CFactory.CGetData(xn, string.Empty))
            {
                if (ds == null)
                {
                    // A null data set means the query itself returned nothing, distinct from 0,
                    // which means no user matched.
                    return 3;
                }

                if (ds.Tables[0].Rows.Count == 0)
                {
                    return 0;
                }

                // Replaces the logged-in row in session with the row that matched these
                // credentials.
                HttpContext.Current.Session["UserData"] = ds.Tables[0].Rows[0];
                // Returns the int stored under flag earlier in the session; the unboxing cast
                // needs that value to be set.
                return (int)HttpContext.Current.Session["flag"];
            }
        }
    }
}
