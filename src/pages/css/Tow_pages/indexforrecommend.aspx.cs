/*
 * Login entry for the recommendation page. On load, signed-in users go to BusinessRecommendCube.
 * Otherwise it runs the same Serial check as the login page: no match goes to register.aspx, and a
 * differing positive Cid is written back to the newest Company row. CheckLoginData authenticates
 * like the login page, storing the user row in session and returning the flag from synchdata.aspx.
 */
using System;
using System.Data;
using System.Xml;
using BusinessRules;
using CommonLibrary;
using System.Web;

namespace nest.admin.pages.css.Tow_pages
{
    public partial class indexforrecommend : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The redirect goes two folders up to business/BusinessRecommendCube.aspx.
                if (System.Web.HttpContext.Current.Session["UserData"] != null)
                    Response.Redirect("../../business/BusinessRecommendCube.aspx");
                string strRule = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao\" orderby=\"ID desc\" />";
                DataSet yxqdataset = (DataSet)CFactory.CGetData(strRule.ToString(), string.Empty);
                if (yxqdataset == null)
                {
                    Response.Write(ExceptionHelper.Exception.Message);
                    Response.End();
                }
                WebReference.Service1 service = new nest.admin.WebReference.Service1();
                // The serial of the newest Company row is the key into Serial, and at most one row
                // is asked for.
                DataTable dt = service.AllSeach_Data("Serial", "*", 1, 1, "where [xlh]='" + yxqdataset.Tables[0].Rows[0]["Xuleihao"] + "'", "ID", "0", "SERVICE_PASSWORD_PLACEHOLDER").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["Cid"].Equals(yxqdataset.Tables[0].Rows[0]["cid"]))
                    { }
                    else
                    {
                        // Only a Cid above zero is written back, and a non-numeric one throws into
                        // the catch below.
                        if (int.Parse(dt.Rows[0]["Cid"].ToString()) > 0)
                        {
                            //破壳，修改BZ表
                            CFactory.CPostData("<Company ID=\"" + yxqdataset.Tables[0].Rows[0]["ID"].ToString() + "\" CID=\"" + dt.Rows[0]["Cid"] + "\" OperateType=\"2\"/>");
                        }
                    }
                }
                else
                    Response.Redirect("register.aspx", true);

                AjaxPro.Utility.RegisterTypeForAjax(typeof(LoginfrmCube), this);
                AjaxPro.Utility.RegisterEnumForAjax(typeof(ExceptionType), this);
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
                Response.End();
            }
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public int CheckLoginData(string UserID, string Password)
        {
            XmlNode xmlNode = CommonClass.GetSysXmlNode("Users");
            CommonClass.AddNodeAttribute(xmlNode, "UserName", "=" + UserID);
            CommonClass.AddNodeAttribute(xmlNode, "Pwd", "=" + Password);
            CommonClass.AddNodeAttribute(xmlNode, "IsDel", "0");

            // Returns 3 when the query fails and LoginError when no active user matches.
            using (DataSet ds = (DataSet)CFactory.CGetData(xmlNode, string.Empty))
            {
                if (ds == null)
                {
                    return 3;
                }
                if (ds.Tables[0].Rows.Count == 0)
                {
                    return (int)ExceptionType.LoginError;
                }

                // The matched row is kept in session for other pages. synchdata.aspx must then set
                // Session["flag"] to an int.
                HttpContext.Current.Session["UserData"] = ds.Tables[0].Rows[0];
                HttpContext.Current.Server.Execute("/pages/synchdata.aspx");
                return (int)HttpContext.Current.Session["flag"];
            }
        }
    }
}
