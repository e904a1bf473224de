/*
 * Lists gg_list entries through the Navigater control, filtered by the typeid query value. It adds
 * hover colouring to grid rows and posts changes to entries from row commands. Before listing, it
 * seeds three typeid 3 entries when there are none.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BusinessRules;

namespace nest.admin.pages.company
{
    public partial class pic_upload_list : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string cs="<gg_list typeid=\"3\"/>";
            DataSet ds= (DataSet)CFactory.CGetData(cs);
            // If the dataset is null the seeding is skipped. If typeid 3 has no rows, three
            // identical elements with OperateType 1 go out in one CCommonRule batch.
            if (ds != null && ds.Tables[0].Rows.Count == 0)
            {
                CFactory.CPostData("<CCommonRule><gg_list typeid=\"3\" OperateType=\"1\"/><gg_list typeid=\"3\" OperateType=\"1\"/><gg_list typeid=\"3\" OperateType=\"1\"/></CCommonRule>");
            }
            // Escape turns quotes, <, > and & into entities so typeid cannot break the attribute.
            // A missing typeid gives null and an empty attribute.
            Navigater.FilterExpression = "<query typeid=\"" + System.Security.SecurityElement.Escape(Request["typeid"]) + "\" />";
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows get no handlers. Data rows restore #F4F4F4 on mouseout when
            // DataItemIndex is even, and the default colour when it is odd.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#e6f1f7';this.style.color='buttontext';this.style.cursor='default';");
                //鼠标移离某行时应该恢复原色：
                if (e.Row.DataItemIndex % 2 == 0)//偶数行
                {
                    e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='#F4F4F4';this.style.color='';");
                }
                else//奇数行
                {
                    e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='';this.style.color='';");
                }
                e.Row.Attributes["style"] = "cursor:hand";//改变光标
            }
        }
        protected void hldel_Command(object sender, CommandEventArgs e)
        {
            // CommandName carries the row ID. Typeid 0 or 3 posts OperateType 2 with LogoPath,
            // LogoUrl and sm blanked. Typeid 1 posts OperateType 3 with only the ID. Any other
            // typeid does nothing. The redirect reloads the list.
            if (Request["typeid"]=="0" || Request["typeid"] == "3")
            {
                CFactory.CPostData("<CCommonRule><gg_list ID=\"" + System.Security.SecurityElement.Escape(e.CommandName) + "\" LogoPath=\"\" LogoUrl=\"\" sm=\"\"  OperateType=\"2\"/></CCommonRule>");
                Response.Redirect(Request.Url.ToString());
            }
            if (Request["typeid"] == "1")
            {
                CFactory.CPostData("<CCommonRule><gg_list ID=\"" + System.Security.SecurityElement.Escape(e.CommandName) + "\"  OperateType=\"3\"/></CCommonRule>");
                Response.Redirect(Request.Url.ToString());
            }
        }
    }
}
