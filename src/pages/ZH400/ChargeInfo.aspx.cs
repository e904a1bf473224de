/*
 * When the session holds UserData, loads the company row with the highest ID and stores its CID as
 * an int in the public cid field; without that session entry cid stays 0.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BusinessEntitys;
using BusinessRules;
using System.Data;


namespace nest.admin.pages.ZH400
{
    public partial class ChargeInfo : System.Web.UI.Page
    {
        public int cid;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserData"] != null)
            {
                using (DataSet cinfo = (DataSet)CFactory.CGetData("<Company needitem=\"CID,url\" orderby=\"ID desc\" />"))
                {
                    cid = Convert.ToInt32(cinfo.Tables[0].Rows[0]["CID"]);
                }
            }


        }
    }
}
