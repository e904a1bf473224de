/*
 * Admin page whose AjaxPro methods regenerate the site's static pages and .aspx pages. Page_Load
 * redirects requests that have no session data and nulls the shared CDataCache entries. It then
 * checks the company's CompanyItem record through a web service and registers the Ajax methods
 * only when State is 1; otherwise it replaces the form with a notice. Finally it sets
 * CGenerate.UrlHost from the company URL. Each generator method catches its own exceptions and
 * returns "true" or error text, so client script gets a string either way.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.IO;

namespace nest.admin.pages.seo
{
    /// <summary>
    /// Derives from Page rather than BasePage, and performs its own session check.
    /// </summary>
    public class Index_sc : System.Web.UI.Page
    {
        protected HtmlForm form1;

        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Passing true ends the response, so nothing below runs for a request without
            // UserData.
            if (Session["UserData"] == null)
                Response.Redirect("/pages/reset.aspx", true);

            CDataCache.Company = null;
            CDataCache.Gg_list = null;
            CDataCache.KeyInfo = null;
            CDataCache.News = null;
            CDataCache.NewsType = null;
            CDataCache.Products = null;
            CDataCache.ProductType = null;
            CDataCache.ProductsAspx = null;
            nest.admin.WebReference.Service1 service = new nest.admin.WebReference.Service1();
            // Fetches one row of CompanyItem whose ID equals the CID of the cached company row.
            DataTable Dt = service.AllSeach_Data("CompanyItem", "*", 1, 1, "where [ID]=" + CDataCache.Company.Rows[0]["CID"].ToString() + "", "ID", "0", "YOUR_SERVICE_KEY").Tables[0];
            // Registering the type is what makes the AjaxMethod members below callable from the
            // page script; any State other than 1, or no row at all, leaves them unregistered.
            if (Dt.Rows.Count > 0 && Convert.ToInt32(Dt.Rows[0]["State"]) == 1)
            {
                AjaxPro.Utility.RegisterTypeForAjax(typeof(Index_sc), this);
                AjaxPro.Utility.RegisterEnumForAjax(typeof(PAGEENUM), this);
            }
            else
                form1.InnerHtml = "<div>该站点暂未通过审核，无法使用该功能！</div>";
            //根据访问ip,修改生成的主机地址
            string host = CDataCache.Company.Rows[0]["companyurl"].ToString();
            CGenerate.UrlHost = host.Contains("http://") || host.Contains("https://") ? host : "http://" + host;
        }

        [AjaxPro.AjaxMethodAttribute]//分类集
        public DataSet GetProductType()
        {
            // The using block disposes the DataSet on return; a DataSet keeps its tables after
            // Dispose, so the returned data is still readable.
            using (DataSet ds = (DataSet)BusinessRules.CFactory.CGetData(@"<ProductType needitem=""ID, TypeName"" IsDel=""0"" orderby=""tj desc"" ParentID=""0""/>"))
            {
                return ds;
            }
        }

        [AjaxPro.AjaxMethodAttribute]//资讯分类集
        public DataSet GetNewsType()
        {
            using (DataSet ds = (DataSet)BusinessRules.CFactory.CGetData(@"<NewsType needitem=""ID, TypeName"" IsDel=""0"" orderby=""px desc"" ParentID=""0""/>"))
            {
                return ds;
            }
        }

        /// <summary>
        /// page is the integer value of a PAGEENUM member. When isdel is true, the existing files
        /// for the five listed pages are deleted first; other values skip deletion and go straight
        /// to generation.
        /// </summary>
        [AjaxPro.AjaxMethodAttribute]//静态生成
        public string GeneratePage(int page, bool isdel)
        {
            try
            {
                ///删除 资讯，产品，问答，采购的静态文件
                if (isdel)
                {
                    switch (page)
                    {
                        case (int)PAGEENUM.资讯列表:
                            DelFile(Server.MapPath("/") + "news");
                            break;
                        // For the product list, each product type's Contents directory is cleared.
                        // A type with an empty Contents is skipped, because its path would be the
                        // site root.
                        case (int)PAGEENUM.产品列表:
                            using (DataSet ds = (DataSet)BusinessRules.CFactory.CGetData(@"<ProductType needitem=""ID, Contents"" IsDel=""0""/>"))
                            {
                                if (ds != null && ds.Tables.Count > 0)
                                {
                                    foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                                    {
                                        //没有目录名的分类不删除 (否则为网站根目录)
                                        if (!string.IsNullOrEmpty(dr["Contents"].ToString()))
                                        {
                                            DelFile(Server.MapPath("/") + dr["Contents"]);
                                        }
                                    }
                                }
                            }
                            break;
                        case (int)PAGEENUM.供应首页:
                            DelFile(Server.MapPath("/") + "supply");
                            break;
                        case (int)PAGEENUM.资料下载首页:
                            DelFile(Server.MapPath("/") + "download");
                            break;
                        case (int)PAGEENUM.采购首页:
                            DelFile(Server.MapPath("/") + "buy");
                            break;
                    }
                }
                // Generation runs for every page value, whether or not a delete case above matched
                // it.
                CGenerate.GeneratePage(Server.MapPath("/"), (PAGEENUM)page);
                return "true";
            }
            catch (Exception ex)
            {
                // Returns the full exception text, stack included, instead of throwing to the Ajax
                // caller.
                return ex.ToString();
            }
        }

        [AjaxPro.AjaxMethodAttribute]//产品分类静态生成
        public string GeneratePageByProduct(int typeid)
        {
            try
            {
                CGenerate.GeneratePageByProduct(Server.MapPath("/"), string.Empty, typeid.ToString());
                return "true";
            }
            catch (Exception ex)
            {
                // Returns a shorter error made of the message, the source and the failing method.
                return ex.Message + "(" + ex.Source + ":" + ex.TargetSite.ToString() + ")";
            }
        }

        [AjaxPro.AjaxMethodAttribute]//资讯分类静态生成
        public string GeneratePageByNews(int typeid)
        {
            try
            {
                CGenerate.GeneratePageByNews(Server.MapPath("/"), typeid.ToString());
                return "true";
            }
            catch (Exception ex)
            {
                return ex.Message + "(" + ex.Source + ":" + ex.TargetSite.ToString() + ")";
            }
        }

        /**************************以下生成.aspx文件*************************************/
        [AjaxPro.AjaxMethodAttribute]//静态生成
        public string GenerateCityAspxPage(int page)
        {
            try
            {
                // Uses CsGenerateAspx with the PAGEENUM2 enum, a different numbering from
                // GeneratePage. The integer is cast without a range check.
                CsGenerateAspx.GeneratePage(Server.MapPath("/"), (PAGEENUM2)page);
                return "true";
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        [AjaxPro.AjaxMethodAttribute]//产品分类静态生成
        public string GenerateCityAspxPageByProduct(int typeid)
        {
            try
            {
                CsGenerateAspx.GeneratePageByProduct(Server.MapPath("/"), string.Empty, typeid.ToString());
                return "true";
            }
            catch (Exception ex)
            {
                return ex.Message + "(" + ex.Source + ":" + ex.TargetSite.ToString() + ")";
            }
        }

        //删除资讯或是产品的静态文件
        private void DelFile(string path)
        {
            try
            {
                DirectoryInfo directory = new DirectoryInfo(path);
                FileInfo[] files = directory.GetFiles();
                foreach (FileInfo file in files)
                {
                    file.Delete();
                }

                DirectoryInfo[] directorys = directory.GetDirectories();
                foreach (DirectoryInfo directorysitem in directorys)
                {
                    DelFile(directorysitem.FullName);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
