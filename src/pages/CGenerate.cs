/*
 * Static-generation helpers for UTF-8 file reading and writing and for SEO rules from
 * pages/seo/SeoInfo.xml under the site root. FillRule replaces the rule placeholders with company
 * keywords, related and city words, a region word and a page name. A missing file or rule gives an
 * empty string, not an error.
 */
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

namespace nest.admin.pages
{
    /// <summary>
    /// 静态页面生成
    /// </summary>
    public partial class CGenerate
    {
        /// <summary>
        /// 生成页面所用的网站地址 (http://...)
        /// </summary>
        public static string UrlHost { get; set; }

        public static string ReadFromFile(string file)
        {
            return File.ReadAllText(file, Encoding.UTF8);
        }

        /// <summary>
        /// 截取字符串的前 length 个字符
        /// </summary>
        public static string getStrLength(string str, int length)
        {
            // A string no longer than length comes back unchanged.
            return str.Length > length ? str.Substring(0, length) : str;
        }

        public static void WriteToFile(string content, string file)
        {
            string dir = Path.GetDirectoryName(file);
            // Creates missing folders, so a first write to e.g. /news/7/index.html succeeds.
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(file, content, Encoding.UTF8);
        }

        /// <summary>
        /// 取 /pages/seo/SeoInfo.xml 中 SeoInfo/{xpath} 的规则 (节点的 value 属性或文本), 代入规则中的词
        /// </summary>
        /// <param name="root">网站根目录</param>
        /// <param name="xpath">如 TitleRules/IndexRule, ModuleRules/TopRule</param>
        public static string GenerateNodeName(string root, string xpath)
        {
            XmlDocument seo = LoadSeoInfo(root);
            // The page name is empty here, so {name} disappears from the rule.
            return FillRule(ReadRule(seo, xpath), seo, root, string.Empty);
        }

        /// <summary>
        /// 读取 SEO 设置 (Title/RelatedWords/ModuleRule 页面保存), 没有时为 null
        /// </summary>
        internal static XmlDocument LoadSeoInfo(string root)
        {
            string file = Path.Combine(root, "pages/seo/SeoInfo.xml");
            if (!File.Exists(file))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }

        internal static string ReadRule(XmlDocument seo, string xpath)
        {
            // Lookups are relative to the SeoInfo root element, and a null document behaves like a
            // missing node.
            XmlNode node = seo == null ? null : seo.SelectSingleNode("SeoInfo/" + xpath);
            if (node == null)
            {
                return string.Empty;
            }
            // A value attribute wins over the node's text.
            return node.Attributes["value"] != null ? node.Attributes["value"].Value : node.InnerText;
        }

        private static string SeoWord(XmlDocument seo, string xpath)
        {
            XmlNode node = seo == null ? null : seo.SelectSingleNode("SeoInfo/" + xpath);
            return node == null ? string.Empty : node.InnerText;
        }

        /// <summary>
        /// 规则中的词: {mainword1}..{mainword3} 主关键词, {RelationWord1_1}..{RelationWord3_2} 相关词,
        /// {Cityword1}..{Cityword3} 城市热词, {companyname} 地区词 (~/product/c1.txt) 加公司名称,
        /// {name} 本页的名称 (产品、资讯、分类), {city} 城市 (城市页生成时代入)
        /// </summary>
        internal static string FillRule(string rule, XmlDocument seo, string root, string name)
        {
            if (string.IsNullOrEmpty(rule))
            {
                return string.Empty;
            }
            // Needs at least one Company row with keyname1 to keyname3 and CompanyName columns.
            DataRow company = CDataCache.Company.Rows[0];
            for (int i = 1; i <= 3; i++)
            {
                // Each pass handles one number. For example, i = 2 replaces {mainword2} with
                // keyname2, {RelationWord2_1} with the first RelationWord under MainWord2, and
                // {Cityword2} with HotWord2; matching is case-sensitive.
                rule = rule.Replace("{mainword" + i + "}", company["keyname" + i].ToString());
                rule = rule.Replace("{RelationWord" + i + "_1}", SeoWord(seo, "RelationWords/MainWord" + i + "/RelationWord[1]"));
                rule = rule.Replace("{RelationWord" + i + "_2}", SeoWord(seo, "RelationWords/MainWord" + i + "/RelationWord[2]"));
                rule = rule.Replace("{Cityword" + i + "}", SeoWord(seo, "CityWords/HotWord" + i));
            }
            // {city} is not filled here but turned into the <%=hidecity%> marker. PageMaker.Fill
            // later replaces that marker with a city or leaves it for .aspx pages to fill per
            // request.
            return rule.Replace("{companyname}", RegionWord(root) + company["CompanyName"])
                .Replace("{name}", name)
                .Replace("{city}", "<%=hidecity%>");
        }

        /// <summary>
        /// 公司简称前的地区词 (GenerateConfig 保存在 ~/product/c1.txt)
        /// </summary>
        private static string RegionWord(string root)
        {
            string file = Path.Combine(root, "product/c1.txt");
            // Read with the system default encoding, unlike the UTF-8 templates; a missing file
            // means no region word.
            return File.Exists(file) ? File.ReadAllText(file, Encoding.Default).Trim() : string.Empty;
        }
    }
}
