/*
 * Edits the four page-title rules (index, supply, news and city index) kept under TitleRules in
 * the SeoInfo.xml beside the page, a file shared with the RelatedWords page. Page_Load shows the
 * company keywords and the stored related and city words as text and puts the stored rules into
 * the inputs. TitleSave writes the rules back; on an existing file only the TitleRules element is
 * replaced, so related and city words stay as they are.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.IO;
using BusinessRules;

namespace nest.admin.pages.seo
{
    /// <summary>
    /// Title 的摘要说明
    /// </summary>
    public partial class TitleRule : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Keyword labels come from the first cached Company row; a null or empty cache
                // leaves them as they are in the markup.
                if (CDataCache.Company != null && CDataCache.Company.Rows.Count > 0)
                {
                    mainword1.InnerText = CDataCache.Company.Rows[0]["keyname1"].ToString();
                    mainword2.InnerText = CDataCache.Company.Rows[0]["keyname2"].ToString();
                    mainword3.InnerText = CDataCache.Company.Rows[0]["keyname3"].ToString();
                }
                if (File.Exists(Server.MapPath("SeoInfo.xml")))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    // All reads share one try, so the first missing node throws and the empty
                    // catch ends loading. A file created by the RelatedWords page has no
                    // TitleRules, so the words are shown but the four rule inputs stay empty.
                    try
                    {                        
                        //加载Xml文件
                        xmldoc.Load(Server.MapPath("SeoInfo.xml"));

                        //区域词1
                        XmlNodeList nodelist = xmldoc.SelectSingleNode("SeoInfo/RelationWords/MainWord1").ChildNodes;//遍历位置节点
                        RelationWord1_1.InnerText = nodelist.Item(0).InnerText.ToString();
                        RelationWord1_2.InnerText = nodelist.Item(1).InnerText.ToString();

                        //区域词2
                        XmlNodeList nodelist2 = xmldoc.SelectSingleNode("SeoInfo/RelationWords/MainWord2").ChildNodes;//遍历位置节点
                        RelationWord2_1.InnerText = nodelist2.Item(0).InnerText.ToString();
                        RelationWord2_2.InnerText = nodelist2.Item(1).InnerText.ToString();

                        //区域词3
                        XmlNodeList nodelist3 = xmldoc.SelectSingleNode("SeoInfo/RelationWords/MainWord3").ChildNodes;//遍历位置节点
                        RelationWord3_1.InnerText = nodelist3.Item(0).InnerText.ToString();
                        RelationWord3_2.InnerText = nodelist3.Item(1).InnerText.ToString();                       

                        Cityword1.InnerText = xmldoc.SelectSingleNode("SeoInfo/CityWords/HotWord1").InnerText;
                        Cityword2.InnerText = xmldoc.SelectSingleNode("SeoInfo/CityWords/HotWord2").InnerText;
                        Cityword3.InnerText = xmldoc.SelectSingleNode("SeoInfo/CityWords/HotWord3").InnerText;

                        // SelectSingleNode returns null for a missing element, and reading
                        // InnerText on that null throws into the catch.
                        XmlNode rule = xmldoc.SelectSingleNode("SeoInfo/TitleRules/IndexRule");
                        index.Value = rule.InnerText.ToString();

                        rule = xmldoc.SelectSingleNode("SeoInfo/TitleRules/SupplyRule");
                        supply.Value = rule.InnerText.ToString();

                        rule = xmldoc.SelectSingleNode("SeoInfo/TitleRules/NewsRule");
                        news.Value = rule.InnerText.ToString();

                        rule = xmldoc.SelectSingleNode("SeoInfo/TitleRules/CityindexRule");
                        cityindex.Value = rule.InnerText.ToString();

                    }
                    catch (Exception cex)
                    {

                    }
                }
            }
        }
        public void TitleSave(object sender, EventArgs e)
        {
            // The HttpRequest indexer looks up each name in the query string before the posted
            // form.
            string index_ = Request["index"];
            string supply_ = Request["supply"];
            string news_ = Request["news"];
            string cityindex_ = Request["cityindex"];
            // The index, supply and news rules are required; the city index rule is not checked
            // and may be empty.
            if(string.IsNullOrEmpty(index_)||string.IsNullOrEmpty(supply_)||string.IsNullOrEmpty(news_))
            {
                this.AlertMsg("请输入完整！");
            }
            else
            {  
                string xml =string.Empty;
                // This escaped string is used only when no file exists yet; SecurityElement.Escape
                // keeps characters such as < and & from breaking LoadXml.
                xml = "<?xml version='1.0' encoding='utf-8'?>";
                //新文件也写入相关词、城市热词节点 (空), 加载时才能读到标题规则
                xml += "<SeoInfo><RelationWords><MainWord1><RelationWord /><RelationWord /></MainWord1><MainWord2><RelationWord /><RelationWord /></MainWord2><MainWord3><RelationWord /><RelationWord /></MainWord3></RelationWords>";
                xml += "<CityWords><HotWord1 /><HotWord2 /><HotWord3 /></CityWords><TitleRules>";
                xml += "<IndexRule>";
                xml += System.Security.SecurityElement.Escape(index_) + "</IndexRule>";
                xml += "<SupplyRule>";
                xml += System.Security.SecurityElement.Escape(supply_) + "</SupplyRule>";
                xml += "<NewsRule>";
                xml += System.Security.SecurityElement.Escape(news_) + "</NewsRule>";                
                xml += "<CityindexRule>" + System.Security.SecurityElement.Escape(cityindex_) + "</CityindexRule>";
                xml += "</TitleRules></SeoInfo>";

                try
                {
                    //如果文件不存在创建新文件
                    if (!File.Exists(Server.MapPath("SeoInfo.xml")))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(xml);                        
                        doc.Save(Server.MapPath("SeoInfo.xml"));
                        this.AlertMsg("保存成功！", "window.location.href=window.location.href;");
                    }
                    else
                    {
                        //如果文件已经存在修改属性值
                        XmlDocument doc = new XmlDocument();
                        // An existing file without a SeoInfo root makes root null, so the loop
                        // below throws and the catch shows the failure alert.
                        doc.Load(Server.MapPath("SeoInfo.xml"));
                        XmlNode root = doc.SelectSingleNode("SeoInfo");
                        // The loop breaks right after its one removal because changing ChildNodes
                        // ends a valid enumeration; only the first TitleRules element is replaced.
                        foreach (XmlNode xn in root.ChildNodes)
                        {
                            if (xn.Name.Equals("TitleRules"))
                            {
                                root.RemoveChild(xn);
                                break;
                            }
                        }
                        
                        //创建子节点
                        XmlElement Titles = doc.CreateElement("TitleRules");

                        //创建子节点
                        XmlElement m1 = doc.CreateElement("IndexRule");                        
                        // InnerText escapes the value when saved, so the raw request values go in
                        // without SecurityElement.Escape.
                        m1.InnerText = index_;
                        Titles.AppendChild(m1);


                        //创建子节点
                        XmlElement m2 = doc.CreateElement("SupplyRule");
                        m2.InnerText = supply_;                        
                        Titles.AppendChild(m2);

                        //创建子节点
                        XmlElement m3 = doc.CreateElement("NewsRule");
                        m3.InnerText = news_;
                        Titles.AppendChild(m3);


                        //创建子节点
                        XmlElement m4 = doc.CreateElement("CityindexRule");
                        m4.InnerText = cityindex_;
                        Titles.AppendChild(m4);
                        // The new TitleRules is appended as the last child of SeoInfo; readers
                        // locate it by XPath, so its position does not matter.
                        root.AppendChild(Titles);//增加节点保存
                        doc.Save(Server.MapPath("SeoInfo.xml"));
                        // Both outcomes pass AlertMsg a script that reassigns
                        // window.location.href.
                        this.AlertMsg("保存成功！", "window.location.href=window.location.href;");
                    }
                }
                catch (Exception ex)
                {
                    this.AlertMsg("保存失败！", "window.location.href=window.location.href;");
                }
            }
        }
    }
}
