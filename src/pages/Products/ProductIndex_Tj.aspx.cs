/*
 * Page code for a product list grid. Page_Load copies the cid and Url columns of the first
 * GetCompanyInfo row into two fields. GetPicPath builds image URLs from those fields, so it gives
 * full URLs only after Page_Load has run. GridView1_RowDataBound adds hover highlighting to data
 * rows that keeps the alternating row colours.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data;

namespace nest.admin.pages.Products
{
    public class ProductIndex_Tj : BasePage
    {
        protected System.Web.UI.WebControls.GridView GridView;
        protected WebControl.UI.myNavigater Navigater;

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            var ds = GetCompanyInfo();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // Only the first row is read. If the DataSet is null or has no rows, cid and url
                // stay empty, and GetPicPath then builds URLs with empty segments.
                cid = ds.Tables[0].Rows[0]["cid"].ToString();
                url = ds.Tables[0].Rows[0]["Url"].ToString();
            }
        }
        #endregion
        private string cid = string.Empty;
        private string url = string.Empty;

        #region GridView1_RowDataBound
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#e6f1f7';this.style.color='buttontext';this.style.cursor='default';");
                // Mouse-out restores the row's own background: even DataItemIndex values (0, 2, …)
                // go back to #F4F4F4 and odd ones to no colour, so the banding survives hovering.
                if (e.Row.DataItemIndex % 2 == 0)
                {
                    e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='#F4F4F4';this.style.color='';");
                }
                else
                {
                    e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='';this.style.color='';");
                }
                e.Row.Attributes["style"] = "cursor:hand";
            }
        }

        #region GetPicPath
        protected string GetPicPath(string path)
        {
            string picUrl = ConfigurationManager.AppSettings["cmsimgshow"] == null ? "http://images.example/" : ConfigurationManager.AppSettings["cmsimgshow"];
            string strPath = string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                strPath = "/pages/images/show1.gif";
            }
            else
            {
                // Example: with picUrl "P/", cid "7", url "U" and path "a.jpg", this gives
                // "P/7/a.jpg?path=U/uploads/cp/a.jpg".
                strPath = picUrl + cid + "/" + path + "?path=" + url + "/uploads/cp/" + path;
            }
            return strPath;
        }
        #endregion
        #endregion
    }
}
