using System;
using System.Data;

namespace nest.admin.pages
{
    /// <summary>
    /// 城市页 (Index_sc.GenerateCityAspxPage 的编号)
    /// </summary>
    public enum PAGEENUM2
    {
        /// <summary>/city_index.aspx: 城市首页, 城市取自 ?city=</summary>
        城市首页 = 0,
        /// <summary>每个城市一页 /{拼音}.html 与选择城市页 /changecity.html (CityHelp.GetCityList)</summary>
        城市分站 = 1
    }

    /// <summary>
    /// 生成城市页: 模板中的 &lt;%=hidecity%&gt; 在 .aspx 页中按访问的城市显示, 在城市分站页中换成各城市名
    /// </summary>
    public class CsGenerateAspx
    {
        public static void GeneratePage(string root, PAGEENUM2 page)
        {
            PageMaker maker = new PageMaker(root, null, true);
            switch (page)
            {
                case PAGEENUM2.城市首页:
                    maker.Write("/city_index.aspx", maker.Fill(maker.Template("city.html"), null, string.Empty, null, null));
                    break;
                case PAGEENUM2.城市分站:
                    CityHelp.GetCityList(maker.Fill(maker.Template("city.html"), null, string.Empty, null, null),
                        maker.Fill(maker.Template("changecity.html"), null, string.Empty, null, null).Replace("<%=hidecity%>", ""), root);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("page", page, "没有这个城市页");
            }
        }

        /// <summary>
        /// 生成一个产品分类 (含下级分类) 的城市页: {分类地址}city_index.aspx 与各产品的 city_index.aspx
        /// </summary>
        /// <param name="city">固定的城市, 为空时取自 ?city=</param>
        public static void GeneratePageByProduct(string root, string city, string typeid)
        {
            PageMaker maker = new PageMaker(root, string.IsNullOrEmpty(city) ? null : city, true);
            foreach (DataRow type in maker.TypeWithChildren(typeid))
            {
                maker.ProductType(type, true, ".aspx");
            }
        }
    }
}
