/*
 * Code-behind for a paged product-type grid. Page_Load caches the company id and site URL. The
 * RowDataBound handler adds hover colours to data rows. GetPicPath combines the cached values with
 * the configured image server to build image URLs for the grid markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using BusinessRules;
using WebControl.UI;
using System.Configuration;
using CommonLibrary;
using System.Data;
using EAD.Framework;
using BusinessEntitys;

namespace nest.admin.pages.Products
{
    public partial class ProductType_Tj : BasePage
    {

        /// <summary>
        /// Both fields stay empty when no company row is found, which leaves the company and site
        /// segments empty in the image URLs.
        /// </summary>
        private string cid = string.Empty; private string url = string.Empty;
        //产品列表数据源
        protected GridView GridView;

        //分页
        protected myNavigater Navigater;

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            DataSet ds = GetCompanyInfo();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                cid = ds.Tables[0].Rows[0]["cid"].ToString();
                url = ds.Tables[0].Rows[0]["Url"].ToString();
            }
        }
        /// <summary>
        /// 设置行显示效果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            #region MyRegion
            #region 行显示效果
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //当鼠标停放在数据行上时改变所在行的背景色 


                e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#e6f1f7';this.style.color='buttontext';this.style.cursor='default';");

                // Rows with an even DataItemIndex restore the #F4F4F4 stripe on mouse-out, while
                // odd rows restore no background, keeping the alternating pattern after hover.
                if (e.Row.DataItemIndex % 2 == 0)
                {

                    //鼠标离开时恢复其背景色（这一步不能省略,不然鼠标离开后背景色不变） 

                    e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='#F4F4F4';this.style.color='';");

                }

                else
                {

                    e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='';this.style.color='';");

                }

                e.Row.Attributes["style"] = "cursor:hand";

            }

            #endregion
            #endregion

        }

        /// <summary>
        /// An empty path returns the placeholder image. Otherwise, with base "B/", cid "7", url "U"
        /// and path "a.jpg", the result is "B/7/a.jpg?path=U/uploads/cp/a.jpg".
        /// </summary>
        protected string GetPicPath(string path)
        {

            string imgsever = ConfigurationManager.AppSettings["cmsimgshow"] == null ? "http://cmsimgshow.example/" : ConfigurationManager.AppSettings["cmsimgshow"];
            string strCmsPath = string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                strCmsPath = "/pages/images/show1.gif";
            }
            else
            {
                strCmsPath = imgsever+cid+"/" + path + "?path=" + url + "/uploads/cp/" + path;   
            }
            return strCmsPath;

        }
    }
}
