/*
 * A picture-slot page for product attachment records, driven from client script. Page_Load puts
 * the image base URL, the company CID and the picNum, proID and picName query values into hidden
 * fields. It also registers the page with AjaxPro so the browser can call UploadImage. UploadImage
 * calls doUploadFile, which escapes the values and builds an Attachment XML element with
 * HandleData when a product ID is given, or with HandleData2 when it is not. That element is then
 * posted through CFactory.CPostData. btnDel_Click looks up the slot's live attachment rows by
 * proID and picNum, marks each one deleted and removes its file from disk.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BusinessRules;
using CommonLibrary;
using System.IO;
using nest.admin.pages;

namespace nest.admin.Comm
{
    public partial class UploadPic : BasePage
    {
        string typeID = "0";
        string picNum = "0"; //图片的序号
        string proID = "0";//产品的ID
        string picName = string.Empty;//图片的名称
        string path = string.Empty;
        /// <summary>
        /// Set only when GetCompanyInfo returns at least one row; otherwise it stays empty, as does
        /// hdCid.
        /// </summary>
        string cid = string.Empty;
       
        protected void Page_Load(object sender, EventArgs e)
        {
            // The image base URL comes from the cmsimgshow app setting, with the built-in address
            // used when the key is missing.
            hdPicUrl.Value = System.Configuration.ConfigurationManager.AppSettings["cmsimgshow"] == null ? "http://cmsimgshow.example/" : System.Configuration.ConfigurationManager.AppSettings["cmsimgshow"];

            DataSet dscid = GetCompanyInfo();
            if (dscid != null && dscid.Tables.Count > 0 && dscid.Tables[0].Rows.Count > 0)
            {
                cid = dscid.Tables[0].Rows[0]["CID"].ToString();
                hdCid.Value = cid;

            }

            // Registration lets client script call the [AjaxPro.AjaxMethod] members of this class,
            // here UploadImage.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(UploadPic), this);
            // These fields are filled anew on every request, including the postback that runs
            // btnDel_Click, so the delete relies on the same query string still being present.
            if (Request.QueryString["picNum"] != null)
            {
                picNum = Request["picNum"].ToString();
                hdPicNum.Value = picNum;
            }

            if (Request.QueryString["proID"] != null)
            {
                proID = Request["proID"].ToString();
                hdProID.Value = proID;
            }

            if (Request.QueryString["picName"] != null)
            {
                picName = Request["picName"].ToString();
                hdPicName.Value = picName;
            }

        }

        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="typeID"></param>
        /// <param name="proID"></param>
        /// <param name="picID"></param>
        /// <returns></returns>
        private int doUploadFile(string filename, string proID, string picNum, string picName)
        {
            int result = 0;
            //值写入 XML 属性, 先转义
            filename = System.Security.SecurityElement.Escape(filename);
            // The values go into XML attribute text, so quotes, ampersands and angle brackets are
            // escaped first: a"b.jpg becomes a&quot;b.jpg.
            proID = System.Security.SecurityElement.Escape(proID);
            picNum = System.Security.SecurityElement.Escape(picNum);
            // The extension is taken after the last dot, without the dot: "p.photo.JPG" gives
            // "JPG"; a name with no dot gives -1 + 1 = 0, so the whole name is used.
            string AcceptType = filename.Substring(filename.LastIndexOf(".") + 1);
            string vdetail = string.Empty;

            // In both builders the file name is used as both the stored and the old name, the path
            // is empty, the type is "2", and picNum is passed as the remark that picks the picture
            // slot.
            string xml = string.Empty;
            //获取到附件的Xml信息
            if (proID != "0")
            {
                xml = HandleData(filename, filename, proID, AcceptType, "", "2", picNum);
            }
            else
            {
                xml = HandleData2(filename, filename, proID, AcceptType, "", "2", picNum);
            }
            if (!string.IsNullOrEmpty(xml))
            {
                // The posted result is unboxed as int, and UploadImage treats 1 as success; a
                // result that is not an int throws, and UploadImage turns that into "0".
                result = (int)BusinessRules.CFactory.CPostData(xml);

            }
            return result;
        }

        /// <summary>
        /// 处理附件的Xml格式
        /// </summary>
        /// <param name="attachName"></param>
        /// <param name="attachOldName"></param>
        /// <param name="refTableID"></param>
        /// <param name="attachExt"></param>
        /// <param name="attachPath"></param>
        /// <param name="attachType"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public string HandleData(string attachName, string attachOldName, string refTableID, string attachExt, string attachPath, string attachType, string remark)
        {
            string xml = string.Empty;
            // The lookup finds the product's attachment of this type in this slot. Values are
            // concatenated unescaped, so callers must escape them first, as doUploadFile does.
            string sql = "<Attachment RefTableName=\"Products\" RefTableID=\"" + refTableID + "\" AttachType=\"" + attachType + "\" Remark=\"" + remark + "\" />";
            DataSet ds = (DataSet)BusinessRules.CFactory.CGetData(sql);

            using (ds)
            {
                // Only the first matching row is used. Its ID goes into an element with
                // OperateType "2"; with no match, a full element with RefTableName, RefTableID,
                // AttachType, Remark, AddTime and OperateType "1" is built.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    xml = "<Attachment ID=\"" + ds.Tables[0].Rows[0]["ID"].ToString() + "\" AttachName=\"" + attachName + "\" AttachOldName=\"" + attachOldName + "\" AttachExt=\"" + attachExt + "\" AttachPath=\"" + attachPath + "\" IsDel=\"0\" OperateType=\"2\" />";
                }
                else
                {
                    xml = "<Attachment RefTableName=\"Products\" AttachName=\"" + attachName + "\" RefTableID=\"" + refTableID + "\" AttachOldName=\"" + attachOldName + "\" AttachExt=\"" + attachExt + "\" AttachPath=\"" + attachPath + "\" AttachType=\"" + attachType + "\" Remark=\"" + remark + "\" AddTime=\"" + DateTime.Now.ToString() + "\" IsDel=\"0\" OperateType=\"1\" />";
                }
            }
            return xml;
        }
        /// <summary>
        /// Builds the element without a database lookup: a non-empty refTableID other than "0"
        /// becomes the element's ID with OperateType "2". Otherwise a full element with RefTableID
        /// "0" and OperateType "1" is built, the way doUploadFile always calls it.
        /// </summary>
        public string HandleData2(string attachName, string attachOldName, string refTableID, string attachExt, string attachPath, string attachType, string remark)
        {
            string xml = string.Empty;
            if (!string.IsNullOrEmpty(refTableID) && refTableID != "0")
            {
                xml = "<Attachment ID=\"" + refTableID + "\" AttachName=\"" + attachName + "\" AttachOldName=\"" + attachOldName + "\" AttachExt=\"" + attachExt + "\" AttachPath=\"" + attachPath + "\" OperateType=\"2\" />";
            }
            else
            {
                xml = "<Attachment RefTableName=\"Products\" AttachName=\"" + attachName + "\" RefTableID=\"0\" AttachOldName=\"" + attachOldName + "\" AttachExt=\"" + attachExt + "\" AttachPath=\"" + attachPath + "\" AttachType=\"" + attachType + "\" Remark=\"" + remark + "\" AddTime=\"" + DateTime.Now.ToString() + "\" IsDel=\"0\" OperateType=\"1\" />";
            }
            return xml;
        }
        protected void btnDel_Click(object sender, EventArgs e)
        {
            // IsDel="0" limits the query to rows not yet marked deleted, for the current proID and
            // picNum.
            string strSQL = "<Attachment RefTableName=\"Products\" RefTableID=\"" + System.Security.SecurityElement.Escape(proID) + "\" Remark=\"" + System.Security.SecurityElement.Escape(picNum) + "\" IsDel=\"0\" />";
            DataSet ds = (DataSet)BusinessRules.CFactory.CGetData(strSQL);
            using (ds)
            {
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    try
                    {
                        // Each row is first marked IsDel="1" through CPostData, and only then is
                        // its file deleted. AttachPath and AttachName are joined with no separator
                        // added, so a stored path must already end with one.
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {

                            string attchID = dr["ID"].ToString();

                            string attchName = dr["AttachName"].ToString();
                            string attchPath = dr["AttachPath"].ToString();

                            string update = "<Attachment ID=\"" + attchID + "\" IsDel=\"1\" OperateType=\"2\" />";
                            BusinessRules.CFactory.CPostData(update);
                            if (File.Exists(attchPath + attchName))
                            {
                                File.Delete(attchPath + attchName);
                            }

                        }
                        // The parent's image element named by picName is reset to the placeholder
                        // picture; the name is JavaScript-encoded because it sits inside quotes.
                        ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('图片删除成功!');parent.document.form1['" + HttpUtility.JavaScriptStringEncode(picName) + "'].src='../images/show1.gif'</script>");

                    }
                    catch (Exception ex)
                    {
                        // An exception stops the loop, so rows handled before it stay marked
                        // deleted.
                        ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('图片删除失败!');</script>");
                    }
                }
                else
                {
                    ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('没有图片可以删除!');</script>");
                }

            }
        }

        [AjaxPro.AjaxMethod]
        public string UploadImage(string filename, string proID, string picNum, string picName)
        {
            try
            {
                // "1" is returned only when the posted result is exactly 1; any other result, or
                // any exception, gives "0".
                if (doUploadFile(filename, proID, picNum, picName) == 1)
                {
                    return "1";
                }
                else
                {
                    return "0";
                }
            }
            catch (Exception ex)
            {

                return "0";
            }
        }

    }
}
