/*
 * Renders a site search result page from one combined data request. On first load it reads filter
 * values from the query string, XML-escapes them and splices them as attributes into five query
 * elements inside a CCommonRule document, which CFactory.CGetData turns into a DataSet. The tables
 * are then read by position, in the order the elements are listed: product types, products, news,
 * company and about entries. Company data fills the title, logo, style and URL fields, and the
 * product, news and about rows become HTML fragments held in public string fields.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Security;
using BusinessEntitys;
using BusinessRules;
using System.Configuration;
using nest.admin.pages;

namespace nest.admin.Seach
{
    public partial class doSearch : System.Web.UI.Page
    {

        /// <summary>
        /// These fields stay empty unless the first, non-postback load fills them.
        /// </summary>
        public string LogoPath = "";
        public String Products="";
        public String News = "";
        public string About = "";
        public string kv = "";
        public string titlename1= "";
        public string titlename = "";
        public string wdurl = "";
        public string css = "";
        public string url = "";
        public string comurl = "";
        public string bottom = "";
        public string cid = string.Empty;

        /// <summary>
        /// Yields 0 when the sitetype setting is missing or "0", and 1 for any other value, so "2"
        /// also gives 1.
        /// </summary>
        public int sitetype = Convert.ToInt32(ConfigurationManager.AppSettings["sitetype"] == null || ConfigurationManager.AppSettings["sitetype"] == "0" ? "0" : "1");
        protected void Page_Load(object sender, EventArgs e)
        {

            string cmsimgshow = ConfigurationManager.AppSettings["cmsimgshow"] == null ? "http://cmsimgshow.images.example/" : ConfigurationManager.AppSettings["cmsimgshow"];
            
            if (!IsPostBack)
            {

                string k = "";
                string p3 = "";
                string where = "";
               
                // Each optional filter is trimmed and passed through SecurityElement.Escape, which
                // turns &, <, >, quotes and apostrophes into XML entities, so Spec=A&B becomes
                // Spec="A&amp;B"; blank or missing values add nothing.
                if (Request.QueryString["Spec"] != null && Request.QueryString["Spec"].Trim()!=""){
                    where += " Spec=\"" + SecurityElement.Escape(Request.QueryString["Spec"].Trim()) + "\"";
                } 
                if (Request.QueryString["Code"] != null && Request.QueryString["Code"].Trim()!="") {
                    where += " Code=\"" + SecurityElement.Escape(Request.QueryString["Code"].Trim()) + "\"";
                }
                if (Request.QueryString["pp"] != null && Request.QueryString["pp"].Trim() != "") {
                    where += " pp=\"" + SecurityElement.Escape(Request.QueryString["pp"].Trim()) + "\"";
                }  
                if (Request.QueryString["Price"] != null && Request.QueryString["Price"].Trim()!=""){
                    where += " Price=\"" + SecurityElement.Escape(Request.QueryString["Price"].Trim()) + "\"";
                }
                if (Request.QueryString["yyfw"] != null && Request.QueryString["yyfw"].Trim() != "") {
                    where += " yyfw=\"" + SecurityElement.Escape(Request.QueryString["yyfw"].Trim()) + "\"";
                }

                // The keyword comes from Request["k"], which also searches form, cookie and server
                // variables, while every other filter comes only from the query string.
                if (Request["k"] != null && Request["k"].Trim()!="") {
                    k = SecurityElement.Escape(Request["k"].Trim());
                }
                if (Request.QueryString["p3"] !=null && Request.QueryString["p3"].Trim() !="") {
                    p3 = SecurityElement.Escape(Request.QueryString["p3"].Trim());
                }
               

                // ProWhere is the category-browse product filter and ProWhere1 the keyword product
                // filter; searchxml uses only one of them, picked by whether p3 is set.
                string ProWhere = " IsDel=\"0\"";
                string ProWhere1 = " IsDel=\"0\"";
                string newsWhere = " IsDel=\"0\"";
                string Awhere = "";
                if (k != "") {
                    kv = "value=\"" +k.Trim()+ "\"";
                    ProWhere1 +=" SearchTitle=\""+k.Trim()+"\"";
                    newsWhere += " SearchTitle=\"" + k.Trim() + "\"";
                    Awhere += " title=\"" + k.Trim() + "\"";
                }
                // For example p3=X, t1=3 and no t2 give Spec="X" typeid1="3" typeid2="".
                if (p3 != "") {
                    ProWhere += " Spec=\"" + p3 + "\" typeid1=\"" + SecurityElement.Escape((Request.QueryString["t1"] ?? "").Trim()) + "\" typeid2=\"" + SecurityElement.Escape((Request.QueryString["t2"] ?? "").Trim()) + "\"";
                }
                               
                //产品类别xml
                string CProductType = "<ProductType IsDel=\"0\"/>";

                string CProduct = "<Products needitem=\"ID,contents,ProductName,Path,IsDel,TypeID1,TypeID2\" " + where + " " + (p3 == "" ? ProWhere1 : ProWhere) + " />";

                string CNews = "<News " + newsWhere + " />";

                string CCompany = "<Company  pagesize=\"1\" orderby=\"ID desc\" />";

                string Aboutxml = "<gs_gkgg " + Awhere + " IsDel=\"0\"/>";

                string searchxml = "<CCommonRule>" + CProductType + CProduct + CNews + CCompany + Aboutxml + "</CCommonRule>";

                // The tables are read by index below, so the order of elements in searchxml must
                // not change.
                DataSet ds = (DataSet)CFactory.CGetData(searchxml);
                if (ds.Tables[3].Rows.Count > 0)
                {
                    LogoPath = ds.Tables[3].Rows[0]["LogoPath"].ToString();
                    titlename1=ds.Tables[3].Rows[0]["CompanyName"].ToString();
                    titlename = "\"" + k + "\" - " + ds.Tables[3].Rows[0]["CompanyName"].ToString();
                    wdurl = "http://" + ds.Tables[3].Rows[0]["Url"].ToString().Replace("http://", "");
                    css = ds.Tables[3].Rows[0]["css"].ToString();
                    url = "http://" + ds.Tables[3].Rows[0]["Url"].ToString().Replace("http://", "");
                    cid = ds.Tables[3].Rows[0]["CID"].ToString();
                    comurl = ds.Tables[3].Rows[0]["Url"].ToString().Replace("http://", "");
                }

                // One image-and-name link per product row, skipping rows whose isdel is "1".
                for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                {
                    //是否删除
                    if (ds.Tables[1].Rows[i]["isdel"].ToString() == "1") continue;
                    //判断单双产品类别
                    string Urltest = "";
                    // On SQL Server the link is /supply/ plus the product's contents value;
                    // otherwise it follows the product's category path.
                    if (CEntityBase.DbClientType == CommonLibrary.DbClientType.SqlServer)
                    {
                        Urltest = "/supply/" + ds.Tables[1].Rows[i]["Contents"].ToString();
                    }
                    else
                    {
                        // Looks up the TypeID1 and TypeID2 category rows, ordered by ParentID so
                        // the top-level category comes first.
                        DataRow[] typeidRows = ds.Tables[0].Select("ID=" + ds.Tables[1].Rows[i]["TypeID1"].ToString() + "or ID=" + ds.Tables[1].Rows[i]["TypeID2"].ToString(), "ParentID asc");//如果是二级类别,再找其父类别路径

                        // One matching category gives a one-level link, two give both levels:
                        // TypeID1 5 (ParentID 0, contents a), TypeID2 9 (ParentID 5, contents b)
                        // and product contents p give /supply/a/b/p/.
                        if (typeidRows.Length < 2)//一级栏目
                        {
                            Urltest = "/supply/" + typeidRows[0]["contents"].ToString() + "/" + ds.Tables[1].Rows[i]["contents"].ToString() + "/";//一级产品列表url
                        }
                        else
                        {
                            Urltest = "/supply/" + typeidRows[0]["contents"].ToString() + "/" + typeidRows[1]["contents"].ToString() + "/" + ds.Tables[1].Rows[i]["contents"].ToString() + "/";//二级产品列表url
                        }
                    }

                    // The image src joins the image base, the company CID and the product Path,
                    // and passes the company's upload path as ?path=; cid and comurl are empty
                    // when no company row was found.
                    Products += "<span><a href=\"" + Urltest + "\"><img src=\"" + cmsimgshow + cid + "/" + ds.Tables[1].Rows[i]["Path"].ToString() + "?path=" + comurl + "/uploads/cp/" + ds.Tables[1].Rows[i]["Path"].ToString() + "\" alt=\"" + ds.Tables[1].Rows[i]["ProductName"].ToString() + "\" /></a><br/>[ <a href=\"" + Urltest + "\">" + ds.Tables[1].Rows[i]["ProductName"].ToString() + "</a> ]</span>";
                }

               // News and about links are built only for keyword searches, not when p3 is set.
               if( p3=="" ){

                   for (int j = 0; j < ds.Tables[2].Rows.Count; j++)
                   {
                       News += "<span>[ <a href=\"/news/" + ds.Tables[2].Rows[j]["ID"].ToString() + ".html\">" + ds.Tables[2].Rows[j]["title"].ToString() + "</a> ]</span></br>";
                   }              

                   for (int k1 = 0; k1 < ds.Tables[4].Rows.Count; k1++) {
                       // The about entry with ID "1" links to /about/ itself; any other ID gives
                       // /about/about{ID}.html, e.g. ID 4 gives /about/about4.html.
                       About += "<span>[ <a href=\"/about/"+ (ds.Tables[4].Rows[k1]["ID"].ToString()=="1"?"":"about"+ds.Tables[4].Rows[k1]["ID"].ToString()+".html")+"\">" + ds.Tables[4].Rows[k1]["title"].ToString() + "</a> ]</span></br>";

                   }
               
               }
            }
        }
    }
}
