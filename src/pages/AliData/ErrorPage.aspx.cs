/*
 * Code-behind for the error page; Page_Load does nothing, so only the markup is shown.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace nest.admin.pages.AliData
{
    public partial class ErrorPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
