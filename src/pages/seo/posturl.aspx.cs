/*
 * On the first request, reads the Url column of the newest company record and stores it as a
 * "?host=" query suffix in the public url field; with no row, url stays empty.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace nest.admin.pages.seo
{
    public class posturl : BasePage
    {
        public string url = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string sql = @"<Company pagesize=""1"" needitem=""Url"" orderby=""ID desc"" />";
                DataSet dt = (DataSet)BusinessRules.CFactory.CGetData(sql);
                // Column 0 is Url, the only item requested in needitem.
                if (dt.Tables[0].Rows.Count > 0)
                    url = "?host="+dt.Tables[0].Rows[0][0];
            }
        }
    }
}
