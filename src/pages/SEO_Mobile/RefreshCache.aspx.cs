/*
 * Page class whose Page_Load is empty, so a request runs no code-behind logic beyond the standard
 * page lifecycle.
 */
using BusinessRules;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace nest.admin.pages.SEO_Mobile
{
    /// <summary>
    /// RefreshCache 的摘要说明
    /// </summary>
    public partial class RefreshCache : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
