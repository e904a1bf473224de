/*
 * Admin page for the site's company record and its three key names, which are stored locally
 * through CFactory and remotely through a web service. Every request reads the newest Company row
 * and the KeyInfo table. On first load, the page ensures an id is in the URL and fills the
 * industry list from NestService. It also locks fields using the remote review state and the
 * KeyInfo flags. On postback, it saves the company text and each unlocked key name, then registers
 * a showdiv call reporting the result. GetSEOTitle is callable from client script through AjaxPro.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using AjaxPro;
using BusinessRules;
using System.Data;
namespace nest.admin.pages.company
{
    public partial class Company_Info : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration exposes the [AjaxMethod] GetSEOTitle below to the page's client script.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Company_Info), this);
            string schemaData = string.Empty;
            DataSet ds = null;
            schemaData = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao,hangye\" orderby=\"ID desc\" />";
            ds = (DataSet)CFactory.CGetData(schemaData);
            // If the query that includes hangye yields null, it is repeated without that column.
            // With the fallback data set, the hangye read in the first-load block throws into its
            // empty catch, which leaves txthangye empty.
            if (ds == null)
            {
                schemaData = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao\" orderby=\"ID desc\" />";
                ds = (DataSet)CFactory.CGetData(schemaData);
            }
            schemaData = "<KeyInfo />";
            // KeyInfo rows are read by position: rows 0, 1 and 2 belong to txtKeyName1, 2 and 3.
            // Their "f" flag drives both the locking on first load and the insert-or-update choice
            // on postback.
            DataTable dt1 = ((DataSet)CFactory.CGetData(schemaData)).Tables[0];
            WebReference.Service1 ser = new WebReference.Service1();
            if (!IsPostBack)
            {
                // Redirect with endResponse true ends the request. Code after this point therefore
                // runs only when an id was supplied or the Company table returned no row.
                if (Request["id"] == "" || Request["id"] == null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                        Response.Redirect("Company_Info.aspx?id=" + ds.Tables[0].Rows[0]["ID"].ToString(), true);
                }
                try
                {
                    NestService.NestService ns = new NestService.NestService();
                    DataTable dt = ns.Getplatlist();
                    // A hangye value of "0" means no industry is chosen, so the list offers a
                    // placeholder plus every platform type. Otherwise only the matching type is
                    // added, so the stored industry is the only choice.
                    if (ds.Tables[0].Rows[0]["hangye"].ToString() == "0")
                    {
                        txthangye.Items.Add(new ListItem("请选择", "0"));
                        foreach (DataRow r in dt.Rows)
                        {
                            txthangye.Items.Add(new ListItem(r["type"].ToString(), r["id"].ToString()));
                        }
                    }
                    else
                    {
                        foreach (DataRow r in dt.Rows)
                        {
                            if (ds.Tables[0].Rows[0]["hangye"].ToString() == r["id"].ToString())
                                txthangye.Items.Add(new ListItem(r["type"].ToString(), r["id"].ToString()));
                        }
                    }
                }
                catch
                {
                }
                // Looks up the remote CompanyItem whose ID equals the local CID, in order to read
                // its review State.
                DataTable dt3 = ser.AllSeach_Data("CompanyItem", "*", 1, 1, "where [ID]=" + ds.Tables[0].Rows[0]["CID"].ToString(), "ID", "0", "YOUR_SERVICE_KEY").Tables[0];

                if (dt3.Rows.Count > 0)
                {
                    // Per the inline labels, state 1 is pending review, which locks company name
                    // and URL. States 0 (rejected) and 2 (approved) leave them editable. A
                    // non-numeric State makes int.Parse throw.
                    switch (int.Parse(dt3.Rows[0]["State"].ToString()))
                    {
                        case 1://待审核
                            txtCompanyName.Attributes.Add("readonly", "true");
                            txtUrl.Attributes.Add("readonly", "true");
                            break;
                        case 0://未通过
                            break;
                        case 2://已通过
                            break;
                    }
                }

                // i is the row position in KeyInfo. Rows past the third match no case and lock
                // nothing.
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    // Flag "1" or "0" locks that key name. An empty flag or "2" leaves it
                    // editable, and the postback code then inserts or updates the matching Guest
                    // row.
                    if (dt1.Rows[i]["f"].ToString() == "1" || dt1.Rows[i]["f"].ToString() == "0")
                    {
                        switch (i)
                        {
                            case 0:
                                txtKeyName1.Attributes.Add("readonly", "true");
                                break;
                            case 1:
                                txtKeyName2.Attributes.Add("readonly", "true");
                                break;
                            case 2:
                                txtKeyName3.Attributes.Add("readonly", "true");
                                break;
                        }
                    }
                }

            }
            else
            {
                // msg starts as the success text, and later branches may replace it. The closing
                // script uses the success style only when msg is still this exact text.
                string msg = "保存成功！";
                // Single quotes are stripped because these values are concatenated into quoted SQL
                // literals below. Full-width commas become ASCII commas.
                string CompanyName = txtCompanyName.Value.Trim().Replace("'", "").Replace("，", ",");
                string Url = txtUrl.Value.Trim().Replace("'", "");
                string Title = txtTitle.Value.Trim().Replace("'", "");
                string keyname1 = txtKeyName1.Value.Trim().Replace("'", "");
                string keyname2 = txtKeyName2.Value.Trim().Replace("'", "");
                string keyname3 = txtKeyName3.Value.Trim().Replace("'", "");
                string info = txtInfo.Value.Trim().Replace("'", "").Replace("，", ",");
                // Defaults to 1 and is replaced by the UserID of the first VIEW_sh_CompanyItem
                // row, when one exists.
                int UserID = 1;
                int CID = int.Parse(ds.Tables[0].Rows[0]["CID"].ToString());
                string Xuleihao = ds.Tables[0].Rows[0]["Xuleihao"].ToString();
                // HtmlControl attributes are kept in view state, so a readonly mark added on first
                // load is still present here. That mark decides which fields are saved.
                if (txtCompanyName.Attributes["readonly"] == null)
                {
                    DataTable dt2 = ser.AllSeach_Data("VIEW_sh_CompanyItem", "*", 1, 1, "where 1=1", "c", "0", "YOUR_SERVICE_KEY").Tables[0];
                    if (dt2.Rows.Count > 0)
                    {
                        UserID = int.Parse(dt2.Rows[0]["UserID"].ToString().Trim());
                    }
                    // A CID of 0 means no remote item exists yet. InsertCompanyItem creates one,
                    // and its new ID is written back to the local Company row through CPostData
                    // with OperateType 2. A returned 0 sets the failure message.
                    if (CID == 0)
                    {
                        CID = ser.InsertCompanyItem(CompanyName, Url, Title, info, keyname1, keyname2, keyname3, Xuleihao);
                        if (CID != 0)
                        {
                            CFactory.CPostData("<Company ID=\"" + ds.Tables[0].Rows[0]["ID"].ToString() + "\" CID=\"" + CID + "\" OperateType=\"2\"/>");
                            msg = "审核中，请十分钟后重新登陆！";
                        }
                        else
                        {
                            msg = "保存失败，请联系管理员！";
                        }
                    }
                    else
                    {
                        // For an existing item, the stored state decides what happens. State 0 or
                        // 2 overwrites the remote fields, and only state 0 switches the message to
                        // the under-review notice. State 1, or a missing row, changes nothing
                        // here.
                        DataTable dt4 = ser.AllSeach_Data("CompanyItem", "id,state", 1, 1, "where [ID]=" + CID, "id", "0", "YOUR_SERVICE_KEY").Tables[0];
                        if (dt4.Rows.Count > 0)
                        {
                            int itemState = int.Parse(dt4.Rows[0]["state"].ToString().Trim());
                            if (itemState == 0 || itemState == 2)//未通过或已通过: 保存修改
                            {
                                string strSql = "update CompanyItem set CompanyName='" + CompanyName + "',Url='" + Url + "',Title='" + Title + "',Info='" + info + "',keyname1='" + keyname1 + "',keyname2='" + keyname2 + "',keyname3='" + keyname3 + "',UserID=" + UserID + " where [ID]=" + CID;
                                int updated = ser.QueryCs_sql(strSql, "YOUR_SERVICE_KEY");
                                if (itemState == 0)
                                    msg = "审核中，请十分钟后重新登陆！";
                            }
                        }
                    }
                }
                // When the flag is empty, a Guest row is inserted with pm 1 for this slot, and
                // KeyInfo row 1 is posted with f set to "2", so later saves take the update path.
                // When the flag is "2", the existing pm 1 Guest row for this CID is updated and
                // its state is reset to 0. In both cases the CompanyItem keyname1 column is then
                // updated.
                if (txtKeyName1.Attributes["readonly"] == null)
                {
                    int TypeID = 0;
                    string Lxr = keyname1;
                    XmlNode root = CommonLibrary.CommonClass.GetSysXmlNode("CCommonRule");
                    if (dt1.Rows[0]["f"].ToString() == "")
                    {
                        // The Email column receives Url plus "/contact/" and the Address column
                        // receives Url. pm carries the slot number, and state starts at 0.
                        string strSql = "INSERT INTO Guest ([GuestName],[Lxr],[Email],[Phone],[Address],[URL],[Remark],state,pm,UserID,CID,TypeID) VALUES ('" + CompanyName + "','" + Lxr + "','" + Url + "/contact/','','" + Url + "','','',0," + 1 + "," + UserID + "," + CID + "," + TypeID + ")";
                        int affected = ser.QueryCs_sql(strSql, "YOUR_SERVICE_KEY");
                        XmlNode kdataNode = CommonLibrary.CommonClass.AddChildXmlNode(root, "KeyInfo");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "ID", "1");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "KeyName", keyname1);
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "f", "2");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "OperateType", "2");
                        CFactory.CPostData(root);
                    }
                    if (dt1.Rows[0]["f"].ToString() == "2")
                    {
                        string strSql = "update Guest set [Lxr]='" + Lxr + "',UserID=" + UserID + ",TypeID=" + TypeID + ",state=0 where pm=1 and CID=" + CID;
                        int affected = ser.QueryCs_sql(strSql, "YOUR_SERVICE_KEY");
                        XmlNode kdataNode = CommonLibrary.CommonClass.AddChildXmlNode(root, "KeyInfo");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "ID", "1");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "KeyName", keyname1);
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "OperateType", "2");
                        CFactory.CPostData(root);
                    }
                    string strSql1 = "update CompanyItem set keyname1='" + keyname1 + "' where [ID]=" + CID;
                    ser.QueryCs_sql(strSql1, "YOUR_SERVICE_KEY");
                }
                // Same sequence as the first key name, using KeyInfo row 1, Guest pm 2 and the
                // keyname2 column.
                if (txtKeyName2.Attributes["readonly"] == null)
                {
                    int TypeID = 0;
                    string Lxr = keyname2;
                    XmlNode root = CommonLibrary.CommonClass.GetSysXmlNode("CCommonRule");
                    if (dt1.Rows[1]["f"].ToString() == "")
                    {
                        string strSql = "INSERT INTO Guest ([GuestName],[Lxr],[Email],[Phone],[Address],[URL],[Remark],state,pm,UserID,CID,TypeID) VALUES ('" + CompanyName + "','" + Lxr + "','" + Url + "/contact/','','" + Url + "','','',0," + 2 + "," + UserID + "," + CID + "," + TypeID + ")";
                        int affected = ser.QueryCs_sql(strSql, "YOUR_SERVICE_KEY");
                        XmlNode kdataNode = CommonLibrary.CommonClass.AddChildXmlNode(root, "KeyInfo");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "ID", "2");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "KeyName", keyname2);
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "f", "2");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "OperateType", "2");
                        CFactory.CPostData(root);
                    }
                    if (dt1.Rows[1]["f"].ToString() == "2")
                    {
                        string strSql = "update Guest set [Lxr]='" + Lxr + "',UserID=" + UserID + ",TypeID=" + TypeID + ",state=0 where pm=2 and CID=" + CID;
                        int affected = ser.QueryCs_sql(strSql, "YOUR_SERVICE_KEY");
                        XmlNode kdataNode = CommonLibrary.CommonClass.AddChildXmlNode(root, "KeyInfo");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "ID", "2");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "KeyName", keyname2);
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "OperateType", "2");
                        CFactory.CPostData(root);
                    }
                    string strSql1 = "update CompanyItem set keyname2='" + keyname2 + "' where [ID]=" + CID;
                    int updated = ser.QueryCs_sql(strSql1, "YOUR_SERVICE_KEY");
                }
                // Same sequence again for the third slot, using KeyInfo row 2, Guest pm 3 and the
                // keyname3 column.
                if (txtKeyName3.Attributes["readonly"] == null)
                {
                    int TypeID = 0;
                    string Lxr = keyname3;
                    XmlNode root = CommonLibrary.CommonClass.GetSysXmlNode("CCommonRule");
                    if (dt1.Rows[2]["f"].ToString() == "")
                    {
                        string strSql = "INSERT INTO Guest ([GuestName],[Lxr],[Email],[Phone],[Address],[URL],[Remark],state,pm,UserID,CID,TypeID) VALUES ('" + CompanyName + "','" + Lxr + "','" + Url + "/contact/','','" + Url + "','','',0," + 3 + "," + UserID + "," + CID + "," + TypeID + ")";
                        int affected = ser.QueryCs_sql(strSql, "YOUR_SERVICE_KEY");
                        XmlNode kdataNode = CommonLibrary.CommonClass.AddChildXmlNode(root, "KeyInfo");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "ID", "3");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "KeyName", keyname3);
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "f", "2");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "OperateType", "2");
                        CFactory.CPostData(root);
                    }
                    if (dt1.Rows[2]["f"].ToString() == "2")
                    {
                        string strSql = "update Guest set [Lxr]='" + Lxr + "',UserID=" + UserID + ",TypeID=" + TypeID + ",state=0 where pm=3 and CID=" + CID;
                        int affected = ser.QueryCs_sql(strSql, "YOUR_SERVICE_KEY");
                        XmlNode kdataNode = CommonLibrary.CommonClass.AddChildXmlNode(root, "KeyInfo");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "ID", "3");
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "KeyName", keyname3);
                        CommonLibrary.CommonClass.AddNodeAttribute(kdataNode, "OperateType", "2");
                        CFactory.CPostData(root);
                    }
                    string strSql1 = "update CompanyItem set keyname3='" + keyname3 + "' where [ID]=" + CID;
                    ser.QueryCs_sql(strSql1, "YOUR_SERVICE_KEY");
                }
                // showdiv receives 1 for the success text and 0 for any other message. Both
                // branches use the same script key, so only one is registered.
                if (msg == "保存成功！")
                {
                    this.ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>showdiv('" + msg + "',1);</script>");
                }
                else
                {
                    this.ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>showdiv('" + msg + "',0);</script>");
                }
            }
        }
        #region 添加修改网站信息时候自动修改站内名称
        /// <summary>
        /// Builds a title from the TitleRules/IndexRule rule rooted at the site path. Any exception
        /// returns an empty string.
        /// </summary>
        [AjaxMethod]
        public string GetSEOTitle()
        {
            string seoTitle = string.Empty;
            try
            {
                seoTitle = CGenerate.GenerateNodeName(Server.MapPath("/"), "TitleRules/IndexRule");
            }
            catch (Exception)
            {
            }
            return seoTitle;
        }
        #endregion
    }
}
