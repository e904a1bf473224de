/*
 * Lists a sales channel's albums and uploads a file into one of them. Both buttons read the
 * channel Guid from the idChannel request value and re-query the channel. Listing binds the albums
 * to GridView4. Uploading reads the checked row of that grid, so the albums must be listed before
 * an upload. The image URL returned by the upload is shown in Image1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Nest.Archives.Controller;

//scm service
using Nest.Archives.Interface;
using Nest.Archives.Entity;
using Netsharp.Communication.Client;
using Netsharp.Persistence;
using Netsharp.Enterprise.Archives.Entity;
using System.Collections.Generic;


namespace nest.admin.pages.AliData
{
    public partial class AlbumList : BasePage
    {
        /// <summary>
        /// Service proxy created with each page instance and shared by the handlers below.
        /// </summary>
        INInventoryService service =  ServiceFactory.Create<INInventoryService>();
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void btGetAlbumList_Click(object sender, EventArgs e)
        {
            string id = Request["idChannel"].ToString() ;
            // An empty idChannel means no channel was picked, so a script alert is written instead
            // of binding the grid.
            if (id != "")
            {
                SalesChannel channel = service.ReQuerySalesChannel(new Guid(id));
                INInventoryService webService = ServiceFactory.Create<INInventoryService>();
                List<QAlbum> alist = webService.GetAlbumList(channel);

                GridView4.DataSource = alist;
                GridView4.DataBind();
            }
            else
                Response.Write("<script>alert('请选择渠道或者刷新渠道界面在操作！');</script>");
           
            
        }
        protected void btUploadImage_Click(object sender, EventArgs e)
        {
            string id = Request["idChannel"].ToString();
            // As in listing, an empty idChannel gets the alert instead of an upload.
            if (id == "")
            {
                Response.Write("<script>alert('请选择渠道或者刷新渠道界面在操作！');</script>");
                return;
            }
            SalesChannel channel = service.ReQuerySalesChannel(new Guid(id));
            int selectIndex=-1;
            foreach (GridViewRow gr in GridView4.Rows)
            {
                // Takes the first row whose radio button, the second control in its first cell, is
                // checked.
                if (((RadioButton)gr.Cells[0].Controls[1]).Checked == true)
                {
                    selectIndex = gr.RowIndex;
                    break;
                }
            }
            // When no row is checked, the upload is dropped without any message.
            if (selectIndex < 0)
                return;
            // The album id is taken from the text of the row's third cell.
            string albumId = GridView4.Rows[selectIndex].Cells[2].Text;
            string fileName = FileUpload1.PostedFile.FileName;
            string url=service.UploadImage(channel, albumId, fileName, FileUpload1.FileBytes);
            Image1.ImageUrl = url;
        }
        protected void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking every row first and then checking the sender keeps the selection to a
            // single row.
            for (int i = 0; i < GridView4.Rows.Count; i++)
            {
                RadioButton rb = (RadioButton)GridView4.Rows[i].FindControl("RadioButton1");
                rb.Checked = false;
            }
            RadioButton rbtn = (RadioButton)sender;
            rbtn.Checked = true;
        }

        protected void btReturn_Click(object sender, EventArgs e)
        {
            Response.Redirect("Channel.aspx");
        }
        protected void GridView_DataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows get hover highlighting; header and footer rows are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //鼠标经过时，行背景色变 

                e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#E0FFFF';this.style.color='buttontext';this.style.cursor='default';");


                //鼠标移出时，行背景色变回 
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='';this.style.color='';");


                e.Row.Attributes["style"] = "cursor:hand";
            }
        }
    }
}
