/*
 * Code-behind with an empty Page_Load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BusinessRules;
using CommonLibrary;

namespace nest.admin.pages.css.Tow_pages
{
    public partial class toptree : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
