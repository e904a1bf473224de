/*
 * Returns the username column of the session's UserData row, so it needs a logged-in session.
 */
using System.Data;
using System.Web;
namespace nest.admin.pages.wap4g.Class
{
    public class Common
    {
        public static string GetUserName()
        {
            DataRow row = (DataRow)HttpContext.Current.Session["UserData"];
            return row["username"].ToString();
        }
    }
}
