/*
 * Places the stored company position on the map page. It reads the comma-separated pair from
 * CompanyMap.txt and registers a startup call to addAddress with the two trimmed,
 * JavaScript-encoded parts. A missing file, or a file without a comma, throws into the catch,
 * which registers the call with a fixed numeric pair instead.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using BusinessRules;
using System.Text;

namespace nest.admin.pages.company
{
    public partial class Company_Map : BasePage
    {
        protected string id = string.Empty;
        protected string companyid = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                string str = File.ReadAllText(Server.MapPath("~/pages/company/CompanyMap.txt"), Encoding.Default);
                if (str != string.Empty)
                {
                    string[] zuobiao = str.Split(',');
                    // The values are passed as quoted strings, whereas the fallback passes bare
                    // numbers. An empty file registers no script at all.
                    this.ClientScript.RegisterStartupScript(this.GetType(), "Find", "<script>addAddress('" + HttpUtility.JavaScriptStringEncode(zuobiao[0].Trim()) + "','" + HttpUtility.JavaScriptStringEncode(zuobiao[1].Trim()) + "');</script>");
                }
            }
            catch (Exception)
            {
                this.ClientScript.RegisterStartupScript(this.GetType(), "Find", "<script>addAddress(116.395645,39.929986);</script>");
            }
        }
    }
}
