/*
 * Page with an empty load handler; it prepares no server-side data.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace nest.admin.pages.ZH400
{
    public partial class SelectNum : System.Web.UI.Page
    {
       
       

        protected void Page_Load(object sender, EventArgs e)
        {
          
        }
    }
}
