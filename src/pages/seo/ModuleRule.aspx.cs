/*
 * Shows the three main keywords from the cached company row, along with the related words and the
 * top and bottom rule texts kept in SeoInfo.xml in the page's own folder. RuleSave writes back
 * only the two rule texts: it rebuilds the ModuleRules element and leaves the rest of the
 * document, such as RelationWords, as loaded.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Xml;

namespace nest.admin.pages.seo
{
    public class ModuleRule : BasePage
    {
        protected HtmlForm form1;
        /// <summary>
        /// The main-word and related-word controls only display values; RuleSave does not write
        /// them back.
        /// </summary>
        protected HtmlGenericControl mainword1;
        protected HtmlGenericControl mainword2;
        protected HtmlGenericControl mainword3;
        protected HtmlGenericControl RelationWord1_1;
        protected HtmlGenericControl RelationWord2_1;
        protected HtmlGenericControl RelationWord3_1;
        protected HtmlGenericControl RelationWord1_2;
        protected HtmlGenericControl RelationWord2_2;
        protected HtmlGenericControl RelationWord3_2;
        protected HtmlTextArea TopRule;
        protected HtmlTextArea BottomRule;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                //加载主关键词
                if (CDataCache.Company != null && CDataCache.Company.Rows.Count > 0)
                {
                    mainword1.InnerText = CDataCache.Company.Rows[0]["keyname1"].ToString();
                    mainword2.InnerText = CDataCache.Company.Rows[0]["keyname2"].ToString();
                    mainword3.InnerText = CDataCache.Company.Rows[0]["keyname3"].ToString();
                }

                //加载XML文件
                if (File.Exists(Server.MapPath("SeoInfo.xml")))
                {
                    XmlDocument doc = new XmlDocument();
                    try
                    {
                        // Expected layout: SeoInfo/RelationWords/MainWord1 to MainWord3, each with
                        // at least two child nodes, and SeoInfo/ModuleRules/TopRule and
                        // BottomRule, each with a value attribute.
                        doc.Load(Server.MapPath("SeoInfo.xml"));

                        ///主关键词1
                        XmlNodeList node = doc.SelectSingleNode("SeoInfo/RelationWords/MainWord1").ChildNodes;
                        // Item(0) and Item(1) count every child node, including text and comment
                        // nodes. With fewer than two, Item returns null and the exception ends the
                        // loading, leaving the later controls empty.
                        RelationWord1_1.InnerText = node.Item(0).InnerText.ToString();
                        RelationWord1_2.InnerText = node.Item(1).InnerText.ToString();

                        //主关键词2
                        XmlNodeList node1 = doc.SelectSingleNode("SeoInfo/RelationWords/MainWord2").ChildNodes;
                        RelationWord2_1.InnerText = node1.Item(0).InnerText.ToString();
                        RelationWord2_2.InnerText = node1.Item(1).InnerText.ToString();

                        //主关键词3
                        XmlNodeList node2 = doc.SelectSingleNode("SeoInfo/RelationWords/MainWord3").ChildNodes;
                        RelationWord3_1.InnerText = node2.Item(0).InnerText.ToString();
                        RelationWord3_2.InnerText = node2.Item(1).InnerText.ToString();

                        //TDK规则
                        //默认规则
                        XmlNode rule = doc.SelectSingleNode("SeoInfo/ModuleRules/TopRule");
                        TopRule.Value = rule.Attributes["value"].Value;

                        rule = doc.SelectSingleNode("SeoInfo/ModuleRules/BottomRule");
                        // The catch below shows no message, so a malformed file simply leaves some
                        // fields blank.
                        BottomRule.Value = rule.Attributes["value"].Value;                        
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// 保存相关词设置与TDK规则
        /// </summary>
        public void RuleSave(object sender, EventArgs e)
        {
            //获取表单信息
            String toprule = Request["TopRule"];
            String bottomrule = Request["BottomRule"];

            // Both rules are required; text of only spaces still passes.
            if (string.IsNullOrEmpty(toprule) || string.IsNullOrEmpty(bottomrule))
            {
                AlertMsg("请输入完整！");
            }
            else
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    XmlNode root = null;
                    // When the file does not exist, a new document starts with a UTF-8 declaration
                    // and a fresh SeoInfo root.
                    if (!File.Exists(Server.MapPath("SeoInfo.xml")))
                    {
                        XmlNode xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                        doc.AppendChild(xmldecl);

                        root = doc.CreateElement("SeoInfo");
                    }
                    else
                    {
                        doc.Load(Server.MapPath("SeoInfo.xml"));
                        root = doc.SelectSingleNode("SeoInfo");
                        // The break is needed because the child list must not be changed while
                        // foreach is still walking it; only the first ModuleRules element is
                        // removed.
                        foreach (XmlNode xn in root.ChildNodes)
                        {
                            if (xn.Name.Equals("ModuleRules"))
                            {
                                root.RemoveChild(xn);
                                break;
                            }
                        }
                    }

                    //TDK规则
                    XmlElement moduleRules = doc.CreateElement("ModuleRules");
                    XmlElement topRuleNode = doc.CreateElement("TopRule");
                    // This overload takes a local name, a namespace URI and a value; the empty
                    // namespace gives a plain value attribute. Save escapes any markup characters
                    // in the rule text.
                    topRuleNode.SetAttribute("value", "", toprule);
                    moduleRules.AppendChild(topRuleNode);

                    XmlElement bottomRuleNode = doc.CreateElement("BottomRule");
                    bottomRuleNode.SetAttribute("value", "", bottomrule);
                    moduleRules.AppendChild(bottomRuleNode);
                    // The rebuilt ModuleRules element goes to the end of SeoInfo, after any
                    // RelationWords.
                    root.AppendChild(moduleRules);

                    doc.AppendChild(root);
                    doc.Save(Server.MapPath("SeoInfo.xml"));
                    AlertMsg("保存成功！", "window.location.href=window.location.href;");
                }
                catch (Exception)
                {
                    // The failure alert also reloads the page, so the form shows whatever
                    // SeoInfo.xml now holds.
                    AlertMsg("保存失败！", "window.location.href=window.location.href;");
                }
            }

        }
    }
}
