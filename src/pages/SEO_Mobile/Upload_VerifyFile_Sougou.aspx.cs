/*
 * Upload page with the same flow as Upload_VerifyFile. CreateSeoMobileXml.CreateXML runs on every
 * load, before the postback check. A postback hands File1 to doUploadFile, and an exception
 * becomes a browser alert showing its message. WebUrl returns the Url of the newest Company
 * record, taken by ID descending.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace nest.admin.pages.SEO_Mobile
{
    /// <summary>
    /// Upload_VerifyFile_Sougou 的摘要说明
    /// </summary>
    public partial class Upload_VerifyFile_Sougou : BasePage
    {
        public string WebUrl()
        {
            string xml = "<Company pagesize=\"1\" needitem=\"ID,CID,Xuleihao,Url\" orderby=\"ID desc\" />";
            DataSet ds = (DataSet)BusinessRules.CFactory.CGetData(xml);
            // Indexes row 0 directly, so at least one Company row must exist; an empty result
            // throws.
            return ds.Tables[0].Rows[0]["Url"].ToString();

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            CreateSeoMobileXml.CreateXML();
            if (IsPostBack)
            {
                try
                {
                    this.doUploadFile(File1);
                }
                catch (Exception ex)
                {
                    this.ClientScript.RegisterStartupScript(this.GetType(), "Wrong", "<script>alert('" + ex.Message + "');</script>");
                }
            }
        }
    }
}
