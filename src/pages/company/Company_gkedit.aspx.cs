/*
 * Empty code-behind: Page_Load does nothing, and the class adds nothing to BasePage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace nest.admin.pages.company
{
    public partial class Company_gkedit : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }
    }
}
