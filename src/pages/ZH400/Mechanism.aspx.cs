/*
 * Passes the signed-in user's name and the current company CID to an external handler. With
 * UserData in the session, both values are RSA-encrypted with an embedded public key through
 * Common.Common.RSAEncrypt; without it they stay empty. The page then always redirects, with both
 * values URL-encoded in the query string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BusinessEntitys;
using BusinessRules;
using System.Data;
using ThoughtWorks.QRCode.Codec;

namespace nest.admin.pages.ZH400
{
    public partial class Mechanism : System.Web.UI.Page
    {
        public string username = "";
        public string cid = "";

        protected void Page_Load(object sender, EventArgs e)
        {

            if (Session["UserData"] != null)
            {

                DataRow dr = (DataRow)Session["UserData"];
                username = dr["UserName"].ToString();   
               using(DataSet cinfo = (DataSet)CFactory.CGetData("<Company needitem=\"CID,url\" orderby=\"ID desc\" />"))
                {
                    cid = cinfo.Tables[0].Rows[0]["CID"].ToString();
                }    

               // Public key in the XML RSAKeyValue form, modulus and exponent, as passed to
               // RSAEncrypt.
               string publicKey = "<RSAKeyValue><Modulus>naeFnBzRLKF0tIMwLBgzD6QtAIG0zHm2zUVij24yzRXnsB8LxVtT4ph77Hs7EWcrZlkq2RcmENP6RBD6dCkHDPJHaheGfnyFfPeeJjg7QB1oA/fGC8JCqwp1PNmd3038hABgn5/tBKVEGAhPbEZdL2StLfVWfGsn5xLhvZpYR8s=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
                username = Common.Common.RSAEncrypt(publicKey, username);
                cid = Common.Common.RSAEncrypt(publicKey, cid);
            }

            // UrlEncode keeps characters of the encrypted text that are reserved in a query
            // string, such as + or /, intact.
            Response.Redirect("http://www.callcenter.example/ZH400/ashx/Mechanism.ashx?username=" + HttpUtility.UrlEncode(username) + "&cid=" + HttpUtility.UrlEncode(cid));

        }
    }
}
