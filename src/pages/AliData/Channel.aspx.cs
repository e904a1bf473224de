/*
 * Lists the current company's sales channels (shops) in GridView1 and handles adding, renaming,
 * deleting and authorizing them, and opening them for download or albums. Every rebind goes
 * through GetChannelDataTable, and the caller then sets column visibility by index, so the column
 * order in the markup is shared state that every handler depends on. GridView1.EditIndex works as
 * the page's mode flag: -1 means browse, and any other value means a row is being added or edited,
 * and most buttons refuse to act until it is back to -1. A marker file, aliconfig.txt, holding "1"
 * records that table setup has run and switches which setup and add buttons are shown.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;
using Nest.Archives.Interface;
using Nest.Archives.Entity;
using Netsharp.Persistence;
using Nest.Archives.Controller;
using Netsharp.Core;
using Netsharp.Communication.Client;
using Netsharp.Enterprise.Archives.Entity;
using Netsharp.Enterprise.Archives.Interface;
using AjaxPro;
using System.Drawing;

namespace nest.admin.pages.AliData
{
    public partial class Channel : BasePage
    {
        private IPersister<NInventory> inventoryPersister;
        /// <summary>
        /// Creates the NInventory persister on first access and reuses it for the rest of this page
        /// instance.
        /// </summary>
        protected IPersister<NInventory> InventoryPersister
        {
            get
            {
                if (inventoryPersister == null)
                {
                    inventoryPersister = PersisterFactory.Create<NInventory>();
                }
                return inventoryPersister;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postbacks included, so client script can call the
            // AjaxMethod members UploadPro and Authorize.
            Utility.RegisterTypeForAjax(typeof(Channel), this.Page);
            // Only the first GET binds; on postbacks the grid is restored from view state and each
            // handler rebinds as it needs.
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        private void BindData()
        {
            Netsharp.Core.Table<SalesChannel> channelDataTable = GetChannelDataTable();
            channelDataTable.Columns.Add(channelDataTable.Columns[0]); //这行数据行ID列。
            GridView1.DataSource = channelDataTable;
            GridView1.DataKeyNames = new string[] { "Id" };
            GridView1.DataBind();
            // Column indexes must match the column order in the page markup; in browse mode 1, 3,
            // 4, 5 and 10 are hidden and the three action columns 6 to 8 are shown.
            GridView1.Columns[1].Visible = false;
            GridView1.Columns[3].Visible = false;
            GridView1.Columns[4].Visible = false;
            GridView1.Columns[5].Visible = false;
            GridView1.Columns[6].Visible = true; //授权
            GridView1.Columns[7].Visible = true; //直接下载
            GridView1.Columns[8].Visible = true; //自定义下载
            GridView1.Columns[10].Visible = false;

            // The marker file holds "1" once InitTable_Click has run; a missing file reads as an
            // empty string, so the add button stays hidden and the setup button stays shown until
            // setup is done.
            if (ReadFromFile(Server.MapPath("~/pages/AliData/aliconfig.txt")) == "1")
            {
                InitTable.Visible = false;  //初始化已完成
                this.Button1.Visible = true;  //添加渠道键
            }
            else
            {
                this.Button1.Visible = false;  //添加渠道键
            }


        }
        //列表。
        private Netsharp.Core.Table<SalesChannel> GetChannelDataTable()
        {
            ISalesChannelService service = ServiceFactory.Create<ISalesChannelService>();
            CompanyBP bF = new CompanyBP();
            Company cF = bF.GetCompany();

            // Keeps only channels whose ExtS2 equals this company's CID, the same value btOK_Click
            // writes into ExtS2 when it creates a channel, so each company sees only its own
            // shops.
            QueryParameterCollection paras = new QueryParameterCollection();
            paras.Add("@ExtS2", cF.CID, DbType.String);
            Oql oql = new Oql
            {
                Selects = "Id,Code,Name,AppKey,SecretsKey,SessionKey,RefreshToken,ExtS1,ExtS2,ExtS3",
                Filter = "ExtS2 =@ExtS2",
                Parameters = paras
            };

            Set channelSet = service.QuerySet(oql);

            // Set here so every rebind path applies the selected-row color again.
            GridView1.SelectedRowStyle.BackColor = Color.DarkBlue;
            return channelSet.GetTable<SalesChannel>();
        }

        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            INInventoryService inventoryService = ServiceFactory.Create<INInventoryService>();
            if (String.IsNullOrEmpty(e.CommandName.ToString()))
            {
                
            }
            else
            {
                // CommandArgument must be the row index; a non-numeric argument makes
                // Convert.ToInt32 throw.
                int rowIndex = Convert.ToInt32(e.CommandArgument);
                string uid = "";
                // The id comes from DataKeys when that lookup works; if it throws, the text of
                // cell 1 of the same row is used instead.
                try
                {
                    uid = GridView1.DataKeys[rowIndex].Value.ToString();
                }
                catch
                {
                    uid = GridView1.Rows[rowIndex].Cells[1].Text;
                }
    
                // The commands are checked with separate ifs, not else-if, and the distinct names
                // mean at most one matches.
                if (e.CommandName == "Authorize")
                {
                    // Authorization starts only for a shop that is not authorized yet, and the
                    // client then opens the popWin popup; an already authorized shop just gets an
                    // alert that it can download directly.
                    if (!inventoryService.HadAuthority(new Guid(uid)))
                    {
                        new NInventoryController().AuthorizeRequest(uid, Request, Response);
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>popWin('','授权','600','450','false');</script>");
                    }
                    else
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('该店铺已经授权成功，可以直接下载商品！')</script>");
                    }
                }

                // GridView also raises RowEditing for the Edit command name, and that handler
                // rebinds the grid using the EditIndex set here, so this row renders with text
                // boxes.
                if (e.CommandName == "Edit")
                { 
                    GridView1.EditIndex = rowIndex;
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>setedit(" + rowIndex + ");</script>");
                }

                if (e.CommandName == "Update")
                {
                    // Reloads the stored channel and overwrites only Name and Code from the
                    // edit-row text boxes in cells 2 and 4; the TextBox casts assume this row is
                    // in edit mode.
                    SalesChannel entity = inventoryService.ReQuerySalesChannel(new Guid(uid));
                    entity.Name = ((TextBox)GridView1.Rows[rowIndex].Cells[2].Controls[0]).Text;
                    entity.Code = ((TextBox)GridView1.Rows[rowIndex].Cells[4].Controls[0]).Text;
                    ChannelService.Save(entity);
                    // LoadChanel resets EditIndex to -1 and rebinds, which returns the grid to
                    // browse mode.
                    LoadChanel();
                }

                if (e.CommandName == "Delete")
                {
                    SalesChannel entity = inventoryService.ReQuerySalesChannel(new Guid(uid));
                    // A channel that is no longer found is skipped without a message; otherwise it
                    // is marked Deleted and Save removes it.
                    if (entity != null)
                    {
                        entity.EntityState = EntityState.Deleted;
                        ChannelService.Save(entity);
                    }
                }

                // Select and Download navigate only when EditIndex is -1, so a pending add or edit
                // blocks them.
                if (e.CommandName == "Select" && GridView1.EditIndex == -1)
                {
                    Response.Redirect("InventoryPage.aspx?idChannel=" + uid);
                }

                if (e.CommandName == "Download" && GridView1.EditIndex == -1)
                {
                    // Download checks authorization first; Response.Redirect ends the response, so
                    // nothing after it in this handler runs.
                    if (inventoryService.HadAuthority(new Guid(uid)))
                    {
                        Response.Redirect("InventoryPage.aspx?idChannel=" + uid);
                    }
                    else
                    {
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('该店铺未授权或者权限过期！')</script>");
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds after a save, delete or cancel and forces browse mode; unlike BindData it leaves
        /// columns 3 and 10 as they were and does not read the marker file.
        /// </summary>
        private void LoadChanel()
        {
            Netsharp.Core.Table<SalesChannel> channelDataTable = GetChannelDataTable();
            GridView1.AutoGenerateColumns = false; //GridView才去手工绑定列。（删除列效果）
            GridView1.DataSource = null;
            GridView1.DataSource = channelDataTable;
            GridView1.EditIndex = -1;
            GridView1.DataKeyNames = new string[] { "Id" };
            GridView1.DataBind();
            GridView1.Columns[1].Visible = false;
            GridView1.Columns[4].Visible = false;
            GridView1.Columns[5].Visible = false;
            GridView1.Columns[6].Visible = true;  //授权
            GridView1.Columns[7].Visible = true;  //直接下载
            GridView1.Columns[8].Visible = true; //自定义下载
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows get the hover styling; header and footer rows are left unchanged.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#e6f1f7';this.style.color='buttontext';this.style.cursor='default';");
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='';this.style.color='';");
                e.Row.Attributes["style"] = "cursor:hand";
            }
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Adding is refused while another row is in edit mode, so at most one pending row
                // exists at a time.
                if (GridView1.EditIndex < 0)
                {
                    Netsharp.Core.Table<SalesChannel> channelDataTable = GetChannelDataTable();
                    // The row is marked New, and EditIndex is set to the number of rows shown
                    // before this bind, which is the index the added row takes when it is bound
                    // last; with 3 shops shown, the new row is index 3 and opens in edit mode.
                    IRow row = channelDataTable.NewRow();
                    row.EntityState = EntityState.New;

                    GridView1.DataSource = channelDataTable;
                    GridView1.EditIndex = GridView1.Rows.Count;
                    GridView1.DataKeyNames = new string[] { "Id" };
                    GridView1.DataBind();
                    GridView1.Columns[1].Visible = false;
                    GridView1.Columns[4].Visible = false;
                    GridView1.Columns[5].Visible = false;
                    // Hides the three action columns and shows column 10, whose Button2 and
                    // Button3 on the new last row become visible.
                    GridView1.Columns[6].Visible = false;
                    GridView1.Columns[7].Visible = false;
                    GridView1.Columns[8].Visible = false;
                    GridView1.Columns[10].Visible = true;
                    GridView1.Rows[GridView1.Rows.Count - 1].Cells[10].FindControl("Button2").Visible = true;
                    GridView1.Rows[GridView1.Rows.Count - 1].Cells[10].FindControl("Button3").Visible = true;
                    //模式对话框的时候来
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>setnotice();</script>");
                }
                else
                {
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('请先保存当前行，或者取消！')</script>");
                }
            }
            catch
            {
                // Any failure in this sequence, such as a missing Button2 control, ends in a
                // generic try-later alert instead of an error page.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('暂时不能添加渠道，请稍后!')</script>");
            }
        }

        //添加的时候必须用这个，光是BindData的法来，。还的清空列。因为每行数据行的column都不一样。
        protected void GridView1_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Rebinds with the EditIndex already set by the Edit command, so the chosen row
            // renders with text boxes.
            Netsharp.Core.Table<SalesChannel> channelDataTable = GetChannelDataTable();
            GridView1.DataSource = channelDataTable;
            GridView1.DataKeyNames = new string[] { "Id" };
            GridView1.DataBind();
        }

        protected void btCacel_Click(object sender, EventArgs e)
        {
            // Edit mode is cleared before BindData, so the unsaved new row disappears when the
            // channels are queried again.
            GridView1.EditIndex = -1;
            BindData();
        }

        //保存行了
        protected void btOK_Click(object sender, EventArgs e)
        {
            // Nothing to save unless a row is in edit mode.
            if(GridView1.EditIndex<0){
                return ;
            }

            NInventoryController iContro = new NInventoryController();
            Company c = iContro.GetCompany();

            string channelName = ((TextBox)GridView1.Rows[GridView1.EditIndex].Cells[2].Controls[0]).Text;
            // The name is read from the edit row's cell 2 text box; an empty value or the
            // placeholder hint text is rejected, and setnotice shows the hint again.
            if (channelName == "" || channelName == "请输入店铺名称")
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>setnotice();alert('店铺名称不能为空,或者取消添加！');</script>");
            }
            else //把渠道table孔敢上去。
            {
                IPersister<NInventory> PersisterData = PersisterFactory.Create<NInventory>();

                //插入新渠道
                if (c.Xuleihao != null)
                {
                    // A company without a Xuleihao value cannot create channels; the else branch
                    // alerts that the local company table has no product serial record for it.
                    SalesChannel channel = this.ChannelService.CreateInstance();
                    channel.EntityState = EntityState.New;
                    channel.Name = channelName;
                    // ExtS1 stores the company name and ExtS2 the CID, which is the key
                    // GetChannelDataTable filters on; a channel saved without that ExtS2 would
                    // never appear in this list.
                    channel.ExtS1 = c.CompanyName;
                    channel.ExtS2 = c.CID.ToString();
                    try
                    {
                        this.ChannelService.Save(channel);
                        // EditIndex is reset only after a successful save; on a NetsharpException
                        // the row stays in edit mode so the user can retry or cancel.
                        GridView1.EditIndex = -1;
                        BindData();
                    }
                    catch (NetsharpException ns)
                    {
                         // Shows the inner exception's message when there is one, and
                         // JavaScriptStringEncode escapes the quotes and line breaks in it that
                         // would otherwise end the alert string early.
                         this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('" + HttpUtility.JavaScriptStringEncode((ns.InnerException ?? ns).Message) + "')</script>");
                        return;
                    }
                }
                else
                {
                   this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('本地公司表中没此公司产品序列号记录！')</script>");
                }

            }
        }
        private ISalesChannelService channelService;
        /// <summary>
        /// Created on first use and reused for the rest of the request; Update, Delete and
        /// btOK_Click all save through it.
        /// </summary>
        public ISalesChannelService ChannelService
        {
            get
            {
                if (channelService == null)
                {
                    channelService = ServiceFactory.Create<ISalesChannelService>();
                }
                return channelService;
            }
        }

        protected void btAuthorize_Click(object sender, EventArgs e)
        {
            // Refused while a row is in edit mode; otherwise it shows only column 6 (authorize) of
            // the three action columns, without rebinding.
            if (GridView1.EditIndex != -1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('请先保存或者取消添加！')</script>");
                return;
            }
            GridView1.Columns[4].Visible = false;
            GridView1.Columns[6].Visible = true;
            GridView1.Columns[7].Visible = false;
            GridView1.Columns[8].Visible = false;
        }

        protected void GridView1_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            GridView1.EditIndex = -1;
            LoadChanel();   //如果是bind则没法显示出数据了。
        }

        /// <summary>
        /// Must stay wired: GridView raises this event for the Delete command and throws when it
        /// has no handler and no data source control; the delete itself happens in
        /// GridView1_RowCommand, and the grid is rebound here, after GridView has read the deleted
        /// row (Mono's GridView reads it after RowCommand, so a rebind there loses the last row).
        /// </summary>
        protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            LoadChanel();
        }

        protected void btEdit_Click(object sender, EventArgs e)
        {
            // Same pattern as btAuthorize_Click, but only column 7 (direct download) of the action
            // columns stays visible.
            if (GridView1.EditIndex != -1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('请先保存或者取消添加！')</script>");
                return;
            }
            GridView1.Columns[4].Visible = false;
            GridView1.Columns[6].Visible = false;
            GridView1.Columns[7].Visible = true;
            GridView1.Columns[8].Visible = false;
        }
        

        //shop是否存在
        protected bool isReCode(string code,string cid)
        {
            // Returns true when no channel with this Code exists for the given company cid, and
            // false when one does; QueryFirst fetches at most one match.
            ISalesChannelService salesChannelService = ServiceFactory.Create<ISalesChannelService>();
            QueryParameterCollection paras = new QueryParameterCollection();
            paras.Add("@code", code, DbType.String);
            paras.Add("@cid", cid, DbType.String);
            Oql oql = new Oql
            {
                Selects = "Code,Name,AppKey,SecretsKey,RefreshToken,ExtS1,ExtS2,ExtS3",
                Filter = "Code=@code and ExtS2=@cid",
                Parameters = paras
            };

            object entity = salesChannelService.QueryFirst(oql);
            if (entity == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected void InitTable_Click(object sender, EventArgs e)
        {
            List<string> script = EntityHelper.GetCreateAccessTableScript();
            IPersister<NInventory> persister = PersisterFactory.Create<NInventory>();

            // Each create-table statement runs on its own and any exception is discarded, so one
            // failing statement does not stop the rest.
            foreach (var item in script)
            {
                try
                {
                    persister.ExecuteNonQuery(item, null);
                }
                catch (Exception)
                {

                }
            }


            // Writing "1" to the marker file is what BindData checks on later loads to hide the
            // setup button and show Button1.
            WriteToFile("1", Server.MapPath("~/pages/AliData/aliconfig.txt"));
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('初始化完成!')</script>");
            BindData();
        }

        protected void btDownload_Click(object sender, EventArgs e)
        {
            // Same pattern as btAuthorize_Click, but only column 8 (custom download) of the action
            // columns stays visible.
            if (GridView1.EditIndex != -1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('请先保存或者取消添加！')</script>");
                return;
            }
            GridView1.Columns[4].Visible = false;
            GridView1.Columns[6].Visible = false;
            GridView1.Columns[7].Visible = false;
            GridView1.Columns[8].Visible = true;
        }

        /// <summary>
        /// Also needed although empty, because GridView raises this event for the Update command
        /// and throws when it has no handler; the update itself happens in GridView1_RowCommand.
        /// </summary>
        protected void GridView1_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            
        }

        //异步方法
        [AjaxMethod]
        public string UploadPro(string id)
        {
            // Returns the download page URL for an authorized channel and a not-authorized message
            // otherwise, so the client tells them apart by content; an id that is not a GUID makes
            // new Guid throw.
            INInventoryService inventoryService = ServiceFactory.Create<INInventoryService>();
            if (inventoryService.HadAuthority(new Guid(id)))
            {
                return "InventoryPage.aspx?idChannel=" + id;
            }
            else
            {
               return "该店铺未授权或者权限过期！";
            }
        }

        [AjaxMethod]
        public string Authorize(string id,string oldUrl)
        {
            // Returns an empty string after starting authorization, or the text HadAuthority when
            // the shop is already authorized.
            INInventoryService inventoryService = ServiceFactory.Create<INInventoryService>();
            if (!inventoryService.HadAuthority(new Guid(id)))
            {
                new NInventoryController().AuthorizeRequest(id, HttpContext.Current.Request, HttpContext.Current.Response);
                return "";
            }
            else
            {
                return "HadAuthority";
            }
        }

        public static string ReadFromFile(string file)
        {
            // A missing file gives an empty string, which BindData treats as setup not done.
            // FileShare.ReadWrite lets the read go ahead while another handle has the file open
            // for writing, and Encoding.Default is the system ANSI code page, the same one
            // WriteToFile uses.
            if (System.IO.File.Exists(file))
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    using (StreamReader sr = new StreamReader(fs, Encoding.Default))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            return string.Empty;
        }

        public static void WriteToFile(string content, string file)
        {
            //确保路径下有这个文件夹
            string path = Path.GetDirectoryName(file);
            // The folder is created first, then the whole file is overwritten (append is false),
            // so it holds only the latest content.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            using (StreamWriter sw = new StreamWriter(file, false, System.Text.Encoding.Default))
            {
                sw.Write(content);
            }
        }

        protected void btGetAlbumList_Click(object sender, EventArgs e)
        {
            int rowIndex = -1;
            // Takes the first row whose cell 9 has a checked radio button at Controls[1]; the
            // edit-mode check below runs only after this scan.
            foreach (GridViewRow row in GridView1.Rows)
            {
                if (((RadioButton)row.Cells[9].Controls[1]).Checked==true)
                {
                    rowIndex = row.RowIndex;
                    break;
                }
            }
            if (GridView1.EditIndex != -1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('请先保存编辑！')</script>");
                return;
            }
            if (rowIndex == -1)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>alert('没选渠道！')</script>");
                return;
            }
            else
            {
                // Unlike RowCommand, the channel id comes from the text of cell 0, not from
                // DataKeys.
                string curuid = GridView1.Rows[rowIndex].Cells[0].Text;
                Response.Redirect("AlbumList.aspx?idChannel=" + curuid);
            }
        }

        protected void RadioButton1_CheckedChanged(object sender, EventArgs e)
        {
            // Radio buttons in different grid rows do not form one group, so every row's
            // RadioButton1 is cleared and the sender is checked again to keep a single selection.
            for (int i = 0; i<GridView1.Rows.Count; i++)
            {
                ((RadioButton)GridView1.Rows[i].FindControl("RadioButton1")).Checked = false;
            }
            ((RadioButton)sender).Checked = true;
        }
    }
}
