/*
 * Opens one template file for editing and saves it back on postback. The path is built from the
 * css column of the newest Company record plus the path and file query values. Reading and writing
 * go ahead only when the resolved full path still starts with the /template/ root.
 */
using BusinessRules;
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace nest.admin.pages.seo
{
    /// <summary>
    /// templateedit 的摘要说明
    /// </summary>
    public partial class templateedit : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ClientScript.RegisterStartupScript(this.GetType(), "load", "<script>attachButtonEvent()</script>");
            if (!IsPostBack)
            {
                string xml = "<Company pagesize=\"1\" needitem=\"css\" orderby=\"ID desc\" />";
                using (DataSet ds = (DataSet)CFactory.CGetData(xml))
                {
                    string css = ds.Tables[0].Rows[0][0].ToString();
                    // Path.GetFullPath resolves '.' and '..' segments before the StartsWith check.
                    // For example, css "blue" with path "../.." resolves above the template root,
                    // so the check fails and the textarea stays empty.
                    string WAP66PATH = Path.GetFullPath(Server.MapPath("/template/") + css + "/" + Request["path"] + "/" + Request.QueryString["file"]);
                    //只读取模板目录下的文件
                    if (WAP66PATH.StartsWith(Server.MapPath("/template/"), StringComparison.Ordinal))
                    {
                        this.txtfile.Value = WAP66PATH;
                        this.txtRemark1.Value = CGenerate.ReadFromFile(WAP66PATH);
                    }
                }
            }
            else if (Path.GetFullPath(this.txtfile.Value).StartsWith(Server.MapPath("/template/"), StringComparison.Ordinal))
            {
                CGenerate.WriteToFile(this.txtRemark1.Value, this.txtfile.Value);
                ClientScript.RegisterStartupScript(this.GetType(), "load1", "<script>alert('模板保存成功！')</script>");
            }
        }
    }
}
