/*
 * Lists a sales channel's online inventory in a paged grid and lets the user filter it by subject,
 * download chosen items or open one for editing. The channel comes from the idChannel request
 * value. BindList loads the whole set lazily from the inventory service, and QueryedList filters
 * it by the text box. BindData and FilterBinda copy the pager's current window of one of these
 * lists into GridView3. The checkbox download, the AJAX Upload method and the row edit all fetch
 * items by the id shown in the grid's third cell. They then hand the items to the inventory
 * controller or to ModifyOffers.aspx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Netsharp.Persistence;
using Netsharp.Communication.Client;
using Netsharp.Core;
using Nest.Archives.Interface;
using Nest.Archives.Entity;
using Netsharp.Enterprise.Archives.Entity;
using Wuqi.Webdiyer;

namespace nest.admin.pages.AliData
{
    public class InventoryPage : Nest.Archives.Controller.BasePage
    {
        protected HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox tbName;
        protected System.Web.UI.WebControls.Button btQuery;
        protected System.Web.UI.WebControls.Button btReturn;
        protected System.Web.UI.WebControls.GridView GridView3;
        protected AspNetPager AspNetPager1;

        /// <summary>
        /// ASP.NET builds a new page instance for each request, so this proxy and the two list
        /// caches below last for one request only.
        /// </summary>
        INInventoryService service = ServiceFactory.Create<INInventoryService>();
        string id;
        /// <summary>
        /// Reads the channel id on every access. A missing idChannel value throws here, and
        /// malformed text makes the Guid constructor in BindList throw.
        /// </summary>
        public string Id 
        {
            get 
            {
                return Request["idChannel"].ToString();
            }
        }

        List<NInventory> queryedList = new List<NInventory>();
        /// <summary>
        /// Filtered view of BindList. On first access it keeps the items whose Subject contains the
        /// box text, case-sensitively. If nothing matches, the cache stays empty and the filter
        /// runs again on the next access.
        /// </summary>
        public List<NInventory> QueryedList 
        {
            get 
            {
                if (queryedList.Count == 0) 
                {
                    string str = tbName.Text;
                    if (str.ToLower() != "all" || str != "") 
                    { 
                        foreach (NInventory each in BindList)
                        {
                            if (each.Subject.Contains(str))
                            {
                                queryedList.Add(each);
                            }
                        }
                    }
                }               
                return queryedList;
            }
            set 
            {
                queryedList = value;
            }
        }
        List<NInventory> bindList = new List<NInventory>();
        /// <summary>
        /// Full inventory of the channel, fetched from QueryOnlineSet and copied into a list so
        /// paging can index it by position. An empty result is not cached, so every access then
        /// queries the service again.
        /// </summary>
        List<NInventory> BindList 
        {
            get 
            {
                if (bindList.Count == 0) 
                {
                    SalesChannel channel = service.ReQuerySalesChannel(new Guid(Id));
                    Table<NInventory> table = service.QueryOnlineSet(channel);
                    foreach (NInventory each in table)
                    {
                        bindList.Add(each);
                    }
                }
                return bindList;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request so client script can call Upload through AjaxPro.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(InventoryPage), this);
            if (!IsPostBack)
            {
                // RecordCount must be set before BindData reads the pager's start and end indexes,
                // because they depend on it.
                AspNetPager1.RecordCount = BindList.Count;
                BindData();
            }
        }

        private void BindData()
        {
            // The empty text, the word all in any letter case and the box's prompt text all mean
            // no filter. Anything else pages through the filtered list.
            if (tbName.Text != "" && tbName.Text.ToString().ToLower() != "all" && tbName.Text != "请输入产品名称")
            {
                List<NInventory> temp = new List<NInventory>();
                // RecordCount is reset from the list actually shown, so the pager's range stays
                // inside that list.
                AspNetPager1.RecordCount = QueryedList.Count;
                // The start index is one-based and the end index inclusive, so subtracting one and
                // stopping before the end gives zero-based positions. For example, page 2 at 10
                // rows per page covers records 11 to 20, which are list indexes 10 to 19.
                for (int i = AspNetPager1.StartRecordIndex - 1; i < AspNetPager1.EndRecordIndex; i++)
                {
                    temp.Add(QueryedList[i]);
                }
                GridView3.DataSource = temp;
                GridView3.DataBind();
            }
            else
            {
                List<NInventory> temp = new List<NInventory>();
                AspNetPager1.RecordCount = BindList.Count;
                for (int i = AspNetPager1.StartRecordIndex - 1; i < AspNetPager1.EndRecordIndex; i++)
                {
                    temp.Add(BindList[i]);
                }
                GridView3.DataSource = temp;
                GridView3.DataBind();
            }
        }

        protected void AspNetPager1_PageChanged(object sender, EventArgs e)
        {
            // The pager has already moved to the new page, so rebinding picks up its new range.
            BindData();
        }

        protected void btDownload_Click(object sender, EventArgs e)
        {
            string idChannel = Request["idChannel"].ToString();
            SalesChannel channel = service.ReQuerySalesChannel(new Guid(idChannel));
            List<string> idList = new List<string>();
            // GridView3.Rows holds only the visible page, so only checked items on that page are
            // collected. The checkbox is the second control of the first cell, and the id is the
            // third cell's text.
            foreach (System.Web.UI.WebControls.GridViewRow row in this.GridView3.Rows)
            {
                if ((row.Cells[0].Controls[1] as System.Web.UI.WebControls.CheckBox).Checked)
                {
                    idList.Add(row.Cells[2].Text);
                }
            }

            List<string> resultList = new List<string>();
            if (idList.Count == 0)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('请勾选择商品!')</script>");
            }
            else
            {
                try
                {
                    // Fetches all chosen items in one call. Each is validated, and only those that
                    // pass are saved; each failure adds a line with the subject and the
                    // validator's message.
                    Set set = service.DownLoadInventory(idList, channel);
                    foreach (NInventory entity in set.GetTable<NInventory>())
                    {
                        Nest.Archives.Controller.NInventoryController controller = new Nest.Archives.Controller.NInventoryController();
                        string msg = string.Empty;
                        if (!controller.Validate(entity, ref msg))
                        {
                            resultList.Add(entity.Subject + "下载失败原因：" + msg);
                        }
                        else
                        {
                            controller.SaveNInventory(channel, entity);
                        }
                    }
                    if (!resultList.Contains("没有"))
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('下载完成!" + HttpUtility.JavaScriptStringEncode(string.Join("<\br>", resultList.ToArray())) + "')</script>");
                    }
                    else
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('下载完成!" + HttpUtility.JavaScriptStringEncode(string.Join("<\br>", resultList.ToArray())) + "')</script>");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the service or the controller is written into the page
                    // instead of an alert. Items saved before the failure stay saved.
                    Response.Write(ex.ToString());
                    Response.Write("<br/>");
                }
            }
        }

        protected void btReturn_Click(object sender, EventArgs e)
        {
            Response.Redirect("Channel.aspx");
        }

        protected void GridView3_RowUpdating(object sender, System.Web.UI.WebControls.GridViewUpdateEventArgs e)
        {
            string idChannel = Request["idChannel"].ToString();
            SalesChannel channel = service.ReQuerySalesChannel(new Guid(idChannel));
            List<string> idList = new List<string>();
            // e.RowIndex is the row whose edit command was clicked; its third cell gives the id
            // used to fetch fresh data.
            idList.Add(GridView3.Rows[e.RowIndex].Cells[2].Text);
            try
            {
                Set set = service.DownLoadInventory(idList, channel);
                IPersister<NInventory> persiter = PersisterFactory.Create<NInventory>();
                NInventory inventory = set.GetTable<NInventory>()[0];
                // Passes the URL-encoded subject, the offer id, the first price range's price and
                // the amount to the edit page, which fills its boxes from them. An empty result
                // set or empty price list throws and ends in the failure alert.
                Response.Redirect("ModifyOffers.aspx?idChannel=" + idChannel + "&name=" + HttpUtility.UrlEncode(inventory.Subject) + "&ninventoryid=" + inventory.OfferId + "&pricerange=" + inventory.PriceRanges[0].Price.ToString() + "&amount=" + inventory.Amount.ToString());
            }
            catch
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('修改失败!')</script>");
            }
        }

        protected void GridView_DataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Only data rows get the hover highlight; header, footer and pager rows keep their
            // style.
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#e6f1f7';this.style.color='buttontext';this.style.cursor='default';");
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='';this.style.color='';");
                e.Row.Attributes["style"] = "cursor:hand";
            }
        }

        /// <summary>
        /// Called from client script with the checked ids and the channel id. Follows the same flow
        /// as btDownload_Click, but returns a string for the caller to show.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public string Upload(System.Collections.ArrayList obj, string id)
        {
            SalesChannel channel = service.ReQuerySalesChannel(new Guid(id));
            List<string> idList = new List<string>();
            for (int i = 0; i < obj.Count; i++)
            {
                idList.Add(obj[i].ToString());
            }
            List<string> resultList = new List<string>();
            if (idList.Count == 0)
            {
                return "请勾选商品！";
            }
            else
            {
                try
                {
                    Set set = service.DownLoadInventory(idList, channel);
                    foreach (NInventory entity in set.GetTable<NInventory>())
                    {
                        Nest.Archives.Controller.NInventoryController controller = new Nest.Archives.Controller.NInventoryController();
                        string msg = string.Empty;
                        if (!controller.Validate(entity, ref msg))
                        {
                            // Each failure adds three entries: subject, reason marker and message.
                            // The marker's presence picks the failure prefix below, so one failing
                            // item with message m yields the failure prefix followed by
                            // subject,marker,m.
                            resultList.Add(entity.Subject);
                            resultList.Add("下载失败原因:");
                            resultList.Add(msg);
                        }
                        else
                        {
                            controller.SaveNInventory(channel, entity);
                        }
                    }
                    if (resultList.Contains("下载失败原因:"))
                    {
                        return "下载失败!" + string.Join(",", resultList.ToArray());
                    }
                    else
                    {
                        return "下载完成!" + string.Join(",", resultList.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions come back as the failure prefix plus the exception message, so
                    // the caller always receives a string.
                    return "下载失败！" + ex.Message;
                }
            }
        }


        protected void btQuery_Click(object sender, EventArgs e)
        {
            string str = this.tbName.Text;
            // Uses the same no-filter test as BindData, so both paths agree on which list is
            // shown.
            if (str.ToLower() == "all" || str == "" || str == "请输入产品名称")
            {
                BindData();
            }
            else
            {
                FilterBinda();
            }
        }

        private void FilterBinda() 
        {
            List<NInventory> temp = new List<NInventory>();
            // When nothing matches, the grid is not rebound and keeps its previous rows; only an
            // alert is written.
            if (QueryedList.Count == 0)
            {
                Response.Write("<script>alert('没有查到任何相匹配的产品!')</script>");
            }
            else 
            {
                // RecordCount is set from the filtered list before the pager range is read.
                AspNetPager1.RecordCount = QueryedList.Count;
                for (int i = AspNetPager1.StartRecordIndex - 1; i < AspNetPager1.EndRecordIndex; i++)
                {
                    temp.Add(QueryedList[i]);
                }
                // The seventh column is hidden only here; BindData never changes column
                // visibility.
                this.GridView3.Columns[6].Visible = false;
                GridView3.DataSource = temp;
                GridView3.DataBind();
            }
        }

    }
}
