/*
 * Product list page. It fills the type dropdown with top-level types followed by their children,
 * sets the pager filter from the typeid and pid query values, styles grid rows and builds image
 * URLs. It also exposes searchcategories over AjaxPro. That method loads a category list through
 * AliXmlEntity, matches names containing a keyword and returns each match as a
 * first/second/third-level chain in a JSON string. The company id and site URL read in Page_Load
 * feed GetPicPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using BusinessRules;
using WebControl.UI;
using System.Configuration;
using CommonLibrary;
using System.Data;
using EAD.Framework;
using System.Text;
using BusinessEntitys;
using ADODB;
using ADOX;
using AjaxPro;

namespace nest.admin.pages.Products
{
    public partial class Products_list : BasePage
    {

        /// <summary>
        /// 导出选中文件ID
        /// </summary>
        public string Code = string.Empty;

        /// <summary>
        /// 执行前台产品页面
        /// </summary>
        public string Ids=string.Empty;

        /// <summary>
        /// Both fields stay empty when no company row exists, and GetPicPath then builds URLs
        /// without those segments.
        /// </summary>
        private string cid = string.Empty; private string url = string.Empty;  

        //类别
        protected HtmlSelect ProductType;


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
            if (!Page.IsPostBack)
            {
                // The dropdown is built only on the first request; on postback its items come back
                // from view state.
                using (DataSet ds1 = (DataSet)CFactory.CGetData("<ProductType IsDel=\"0\" />"))
                {
                    //一级类别索引
                    DataRow[] drs = ds1.Tables[0].Select("parentid=0", "tj desc");
                    // Top-level types (parentid 0) are taken in descending tj order, each followed
                    // by its children, which are indented with dashes. A top-level type gets the
                    // value "id|0" and a child gets "parentid|id": type 3 with child 8 yields
                    // "3|0" then "3|8".
                    for (int i = 0; i < drs.Length; i++)
                    {
                        DataRow dr = drs[i];
                        ListItem items = new ListItem();
                        items.Text = dr["typename"].ToString();//名称
                        items.Value = dr["id"] + "|0";
                        //二级类别索引
                        DataRow[] drss = ds1.Tables[0].Select("parentid=" + dr["id"], "tj desc");
                        ProductType.Items.Add(items);
                        foreach (DataRow drs_item in drss)
                        {
                            ListItem item = new ListItem();
                            item.Text = "-----" + drs_item["typename"].ToString();
                            item.Value = drs_item["parentid"] + "|" + drs_item["id"];
                            ProductType.Items.Add(item);
                        } 
                    }
                }
            }
            #region MyRegion
            // When typeid is present, pid must also be present and numeric, or int.Parse throws. A
            // pid of 0 means typeid is a top-level type and only TypeID1 is filtered. Otherwise
            // pid is the parent, giving TypeID1=pid and TypeID2=typeid, which mirrors the dropdown
            // values.
            if (Request["typeid"] != null)
            {
                int pid = int.Parse(Request["pid"]);
                int typeid = int.Parse(Request["typeid"]);
                if (pid == 0)//判断是一级还是二级类别
                {
                    // The filter is an XML fragment handed to the pager; both branches keep
                    // IsDel="0" and sort by px, then id, in descending order.
                    Navigater.FilterExpression = "<query IsDel=\"0\" orderby=\"px desc,id desc\" TypeID1=" + "\"" + typeid + "\" />";
                }
                else
                {
                    Navigater.FilterExpression = "<query IsDel=\"0\" orderby=\"px desc,id desc\" TypeID1=" + "\"" + pid + "\" TypeID2=" + "\"" + typeid + "\" />";
                }
            }

            #endregion

            AjaxPro.Utility.RegisterTypeForAjax(typeof(Products_list), this);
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

                // Even data rows return to the grey stripe on mouse-out and odd rows return to no
                // background.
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
        /// An empty path gives the placeholder image; otherwise the URL is image server + cid + "/"
        /// + path, plus a path query built from the site URL and /uploads/cp/.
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
                strCmsPath = imgsever + cid + "/" + path + "?path=" + url + "/uploads/cp/" + path;
            }
            return strCmsPath;

        }

        /// <summary>
        /// 按关键字查询类目组合
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        [AjaxMethod]
        public String searchcategories(string keyword)
        {
            try
            {
                // The category list is reloaded before every search, and the static categoryList
                // is then queried.
                AliXmlEntity.GetCategoriesByDB();
                List<Category> cis = new List<Category>();
                // Matching is a case-sensitive substring test on catsName; a null keyword throws
                // and ends in the catch block.
                List<Category> list = AliXmlEntity.categoryList.Where(n => n.catsName.Contains(keyword)).ToList();
                StringBuilder sb = new StringBuilder();
                string catestr = string.Empty;
                foreach (Category category in list)
                {
                    Category frist = new Category(), second = null, third = null;
                    // cis holds every category already placed in an emitted chain, so a later
                    // match already covered by an earlier chain is skipped instead of producing a
                    // duplicate entry.
                    if (cis.Where(n => n.catsId == category.catsId).Count()==0)//判断下在前台关联数组里层是否存在
                    {
                        // A category with a parent id of 0 counts as top level; the chain is
                        // filled downward with the first child found and that child's first child.
                        if (category.parentCats.FirstOrDefault(n => n.parentCatsId == 0) != null)//一级类目
                        {
                            frist = category;
                            second = AliXmlEntity.categoryList.FirstOrDefault(n => n.parentCats.Count(b => b.parentCatsId == frist.catsId) > 0);
                            if (second != null)
                                third = AliXmlEntity.categoryList.FirstOrDefault(n => n.parentCats.Count(b => b.parentCatsId == second.catsId) > 0);
                        }
                        else//子级类目
                        {
                            // Otherwise, if any parent of the category is top level, it counts as
                            // second level; its top-level parent and its first child are looked
                            // up.
                            if (AliXmlEntity.categoryList.FirstOrDefault(n => category.parentCats.Count(b => b.parentCatsId == n.catsId) > 0 && n.parentCats.Count(c => c.parentCatsId == 0) > 0) != null)//父级为一级类目的二级类目
                            {
                                second = category;
                                frist = AliXmlEntity.categoryList.FirstOrDefault(n => second.parentCats.Count(b => b.parentCatsId == n.catsId) > 0 && n.parentCats.Count(c => c.parentCatsId == 0) > 0);
                                third = AliXmlEntity.categoryList.FirstOrDefault(n => n.parentCats.Count(b => b.parentCatsId == second.catsId) > 0);
                            }
                            else//三级类目
                            {
                                // All remaining matches count as third level; the chain is filled
                                // upward through the first parent found and that parent's
                                // top-level parent.
                                third = category;
                                second = AliXmlEntity.categoryList.FirstOrDefault(n => third.parentCats.Count(b => b.parentCatsId == n.catsId) > 0);
                                frist = AliXmlEntity.categoryList.FirstOrDefault(n => second.parentCats.Count(b => b.parentCatsId == n.catsId) > 0 && n.parentCats.Count(c => c.parentCatsId == 0) > 0);
                            }
                        }
                        if (frist != null || second != null || third != null)
                        {
                            // Each chain becomes one JSON object, with missing second or third
                            // levels written as id 0 and an empty name. For example, top-level 1
                            // "A" with no children gives fcatsId "1", fcatsName "A", scatsId "0",
                            // scatsName "", tcatsId "0", tcatsName "".
                            catestr += "{\"fcatsId\":\"" + frist.catsId + "\",\"fcatsName\":\"" + frist.catsName + "\",\"scatsId\":\"" + (second == null ? 0 : second.catsId) + "\",\"scatsName\":\"" + (second == null ? "" : second.catsName) + "\",\"tcatsId\":\"" + (third == null ? 0 : third.catsId) + "\",\"tcatsName\":\"" + (third == null ? "" : third.catsName) + "\"},";
                           
                            if (third != null)
                            {
                                cis.Add(third);
                            }
                            // Only non-null levels are recorded in cis, so a chain without a
                            // second level adds just its first level.
                            cis.AddRange(new Category[] { frist, second }.Where(n => n != null));//一级类目没有子类目时 second 为 null, 不加入
                        }
                    }

                }
                // The trailing comma is trimmed and the objects are wrapped as [{"cates":[...]}];
                // no matches yields an empty cates array.
                return "[{\"cates\":["+ catestr.TrimEnd(',') +"]}]" ;
            }
            catch (Exception ex)
            {
               // Any exception returns the same outer shape with an empty cates array and the
               // exception message in msg.
               return  "[{\"cates\":[],\"msg\":\""+ex.Message+"\"}]"; 
            }
        }
    }
}
