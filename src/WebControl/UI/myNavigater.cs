/*
 * Pager control that builds one entity query from its properties in OnPreRender. It runs the query
 * once as count(*) to size the pager, then once with pagesize/pageindex to bind the current page
 * to the BindControl control. Render then writes the totals and first/previous/next/last links.
 * PageIndex and RecordCount are set only in OnPreRender, so Render relies on it having run first.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using BusinessRules;

namespace WebControl.UI
{
    /// <summary>
    /// 分页导航: 按 Entity/NeedItem/OrderBy 与 FilterExpression (&lt;query 列="值" orderby="..."/&gt;) 的条件
    /// 通过 CFactory 取当前页数据, 绑定到 BindControl 指定的控件, 并输出页码链接 (?page=N)。
    /// </summary>
    public class myNavigater : Control
    {
        public string Entity { get; set; }
        public string NeedItem { get; set; }
        public string OrderBy { get; set; }
        public string BindControl { get; set; }
        public string FilterExpression { get; set; }

        /// <summary>
        /// Must stay positive, since PageCount divides by it.
        /// </summary>
        private int pageSize = 15;
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        public int PageIndex { get; private set; }
        public int RecordCount { get; private set; }

        public int PageCount
        {
            // Ceiling division: 31 records at 15 per page gives (31+14)/15 = 3 pages, and 0
            // records still gives 1 page.
            get { return Math.Max(1, (RecordCount + PageSize - 1) / PageSize); }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            int page;
            // A missing, non-numeric or non-positive ?page means page 1.
            PageIndex = int.TryParse(Page.Request.QueryString["page"], out page) && page > 0 ? page : 1;

            XmlElement count = Query();
            // The count uses the same filters as the page query but with count(*) and no orderby,
            // so the total matches what paging walks through. A failed query yields null from
            // CFactory and a count of 0.
            count.SetAttribute("needitem", "count(*) as total");
            count.RemoveAttribute("orderby");
            DataSet total = (DataSet)CFactory.CGetData(count.OwnerDocument.OuterXml);
            RecordCount = total == null ? 0 : Convert.ToInt32(total.Tables[0].Rows[0][0]);
            // Clamps requests past the end, e.g. ?page=9 with 3 pages shows page 3.
            PageIndex = Math.Min(PageIndex, PageCount);

            XmlElement query = Query();
            query.SetAttribute("pagesize", PageSize.ToString());
            query.SetAttribute("pageindex", PageIndex.ToString());
            DataSet ds = (DataSet)CFactory.CGetData(query.OwnerDocument.OuterXml);
            // An id not found in the naming container, or a control that is not data-bound, skips
            // binding without error.
            BaseDataBoundControl target = NamingContainer.FindControl(BindControl) as BaseDataBoundControl;
            if (target != null)
            {
                target.DataSource = ds == null ? null : ds.Tables[0];
                target.DataBind();
            }
        }

        /// <summary>
        /// 实体元素: Entity 为名, FilterExpression 根元素的属性为条件
        /// </summary>
        private XmlElement Query()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement(Entity);
            doc.AppendChild(element);
            if (!string.IsNullOrEmpty(NeedItem))
            {
                element.SetAttribute("needitem", NeedItem);
            }
            if (!string.IsNullOrEmpty(OrderBy))
            {
                element.SetAttribute("orderby", OrderBy);
            }
            if (!string.IsNullOrEmpty(FilterExpression))
            {
                XmlDocument filter = new XmlDocument();
                filter.LoadXml(FilterExpression);
                // Only the root attributes of FilterExpression are copied, after NeedItem and
                // OrderBy, so a filter's own needitem or orderby overrides them; child elements
                // are ignored.
                foreach (XmlAttribute attr in filter.DocumentElement.Attributes)
                {
                    element.SetAttribute(attr.Name, attr.Value);
                }
            }
            return element;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"navigater\">共 " + RecordCount + " 条 第 " + PageIndex + "/" + PageCount + " 页 ");
            Link(writer, "首页", 1, PageIndex > 1);
            Link(writer, "上一页", PageIndex - 1, PageIndex > 1);
            Link(writer, "下一页", PageIndex + 1, PageIndex < PageCount);
            Link(writer, "尾页", PageCount, PageIndex < PageCount);
            writer.Write("</div>");
        }

        private void Link(HtmlTextWriter writer, string text, int page, bool enabled)
        {
            if (!enabled)
            {
                writer.Write(text + " ");
                return;
            }
            // Rebuilds the current query string with only page changed, so other parameters
            // survive paging.
            System.Collections.Specialized.NameValueCollection query = HttpUtility.ParseQueryString(Page.Request.QueryString.ToString());
            query["page"] = page.ToString();
            writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(Page.Request.Path + "?" + query) + "\">" + text + "</a> ");
        }
    }
}
