/*
 * On every request, fetches the newest company record (one row, highest ID) through CFactory and
 * redirects to an external management page, adding that record's Url, CID and Xuleihao values as
 * query parameters.
 */
using System;
namespace nest.admin.pages.seo
{
    /// <summary>
    /// 魔方词报告管理
    /// </summary>
    public class CubeWordsManage : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            /// 取得公司信息
            string sql = string.Format(@"<Company pagesize=""1"" needitem=""ID,CID,Xuleihao,Url"" orderby=""ID desc"" />");
            // needitem lists the columns read below; the result is cast to DataSet and row 0 of
            // its first table is used.
            System.Data.DataSet ds = (System.Data.DataSet)BusinessRules.CFactory.CGetData(sql);

            /// 取值
            string host = ds.Tables[0].Rows[0]["Url"].ToString();
            string cid = ds.Tables[0].Rows[0]["CID"].ToString();
            string xlh = ds.Tables[0].Rows[0]["Xuleihao"].ToString();
            Response.Redirect(@"http://cmsmanage.example/Seo_Cube/CubeArea.aspx?cmstype=1&url=" + host + "&cid=" + cid + "&xlh=" + xlh);
        }
    }
}
