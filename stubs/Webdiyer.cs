/*
 * Stand-in for the pager control Wuqi.Webdiyer.AspNetPager: from RecordCount and PageSize it shows links
 * to the pages; a click posts back, sets CurrentPageIndex and raises PageChanged; StartRecordIndex and
 * EndRecordIndex are the 1-based bounds of the current page.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Wuqi.Webdiyer
{
    public class AspNetPager : WebControl, IPostBackEventHandler
    {
        public event EventHandler PageChanged;

        public int RecordCount
        {
            get { return (int)(ViewState["RecordCount"] ?? 0); }
            set { ViewState["RecordCount"] = value; }
        }

        public int PageSize
        {
            get { return (int)(ViewState["PageSize"] ?? 10); }
            set { ViewState["PageSize"] = value; }
        }

        /// <summary>当前页, 不超过页数</summary>
        public int CurrentPageIndex
        {
            get { return Math.Max(1, Math.Min((int)(ViewState["CurrentPageIndex"] ?? 1), (RecordCount + PageSize - 1) / PageSize)); }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        public int StartRecordIndex
        {
            get { return (CurrentPageIndex - 1) * PageSize + 1; }
        }

        public int EndRecordIndex
        {
            get { return Math.Min(CurrentPageIndex * PageSize, RecordCount); }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            CurrentPageIndex = int.Parse(eventArgument);
            if (PageChanged != null)
            {
                PageChanged(this, EventArgs.Empty);
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            for (int i = 1; (i - 1) * PageSize < RecordCount; i++)
            {
                writer.Write(i == CurrentPageIndex ? " " + i : " <a href=\"javascript:" + Page.ClientScript.GetPostBackEventReference(this, i.ToString()) + "\">" + i + "</a>");
            }
        }
    }
}
