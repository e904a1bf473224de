/*
 * Adds a product to the signed-in user's shopping cart and answers in JSONP form. The cart lives
 * in a cookie named after the URL-encoded session user name. ProcessRequest reads the request
 * values into the instance fields and rejects callers with no session user. ReadCookie then
 * rebuilds the cart table dt from the cookie, the requested item is merged into it or appended,
 * and WriteInCookie writes dt back. Each row added, from the cookie or from the request, is filled
 * by a fresh product lookup through CFactory.CGetData. Because IsReusable is false, the fields
 * hold one request's state.
 */
using System;
using System.Web;
using System.Web.SessionState;
using BusinessRules;
using BusinessEntitys;
using System.Data;
using System.Web.Security;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.Services;

namespace nest.admin.ashx
{
    /// <summary>
    /// PurchaseOrder 将商品加入购物车
    /// </summary>
    public class PurchaseOrder : IHttpHandler, IRequiresSessionState
    {
        public DataTable dt;
        public string id = string.Empty;
        public int quantity = 0;
        public string spec = string.Empty;
        public string code = string.Empty;
        public string note = string.Empty;
        public string userName = string.Empty;
        public string express = string.Empty;
        public string expresstype = string.Empty;

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // P3P compact policy header, which older Internet Explorer versions check before
            // accepting cookies from a page embedded in another site.
            context.Response.AddHeader("p3p", "CP=\"IDC DSP COR ADM DEVi TAIi PSA PSD IVAi IVDi CONi HIS OUR IND CNT\"");

            id = context.Request["id"];
            // A missing quantity counts as 1; a non-numeric one makes Convert.ToInt32 throw before
            // the cart is touched.
            quantity = Convert.ToInt32(context.Request["quantity"] == null ? "1" : context.Request["quantity"]);
            spec = context.Request["spec"] == null ? "" : context.Request["spec"];
            code = context.Request["code"] == null ? "" : context.Request["code"];
            note = context.Request["note"] == null ? "" : context.Request["note"];
            express = context.Request["express"] == null ? "" : context.Request["express"];
            expresstype = context.Request["expresstype"] == null ? "" : context.Request["expresstype"];
            userName = context.Session["userName"] == null ? "" : context.Session["userName"].ToString();
            string jsoncallback = (HttpContext.Current.Request["jsoncallback"] ?? "").Trim();
            // Only a dotted JavaScript identifier is echoed as the callback. Anything else is
            // replaced by an empty name, so the reply becomes just a parenthesized object.
            if (!IsCallbackName(jsoncallback))
            {
                jsoncallback = string.Empty;
            }
            // Without a session user there is no cookie key, so the reply is retValue Err and
            // nothing is stored.
            if (userName == string.Empty)
            {
                context.Response.Write(jsoncallback + "({\"retValue\":\"Err\"}" + ")");
                return;
            }
            else
            {
                //从Cookie里读取购物车
                ReadCookie();

		
		bool hasExisted = false;

                try
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // A row matches on product id, spec and code, the last two compared after
                        // trimming. On a match its quantity grows by the requested amount, and its
                        // note and delivery fields take the new values.
                        if (dr["ProductID"].ToString() == id && dr["Spec"].ToString().Trim() == spec.Trim() && dr["Code"].ToString().Trim() == code.Trim())
                        {
                            //修改数量和金额
                            hasExisted = true;
			    dr["Quantity"] = Convert.ToInt32(dr["Quantity"].ToString()) + quantity;
                            // TotalPrice is not part of the cookie, so this value lasts only until
                            // the response; ReadCookie recomputes it next time.
                            dr["TotalPrice"] = Convert.ToDecimal(dr["TotalPrice"]) + Convert.ToDecimal(dr["Quantity"]) * Convert.ToDecimal(string.IsNullOrEmpty(dr["Price"].ToString()) ? "0" : dr["Price"].ToString());
                            dr["Note"] = note;
                            dr["ExpressType"] = expresstype;
                            dr["Express"] = express;
                        }
                    }
                }
                catch (Exception)
                {
                }

                //将商品加入临时对象
		if (!hasExisted)
		{
		    // With no matching row, the product is looked up and a new row appended. A missing id
		    // converts to 0, and if the lookup returns no row nothing is added.
		    AddDatatable(Convert.ToInt32(id), quantity, spec, code, note, expresstype, express);
	        }
		
		WriteInCookie();
                context.Response.Write(jsoncallback + "({\"retValue\":\"True\"}" + ")");
            }
        }
        protected void BuildDataTables()
        {
            dt = new DataTable("Product");
            dt.Columns.Add(new DataColumn("ProductID"));
            dt.Columns.Add(new DataColumn("ProductName"));
            dt.Columns.Add(new DataColumn("Spec"));
            dt.Columns.Add(new DataColumn("Code"));
            dt.Columns.Add(new DataColumn("Pp"));
            dt.Columns.Add(new DataColumn("Price"));
            dt.Columns.Add(new DataColumn("Quantity"));
            dt.Columns.Add(new DataColumn("TotalPrice"));
            dt.Columns.Add(new DataColumn("Note"));
            dt.Columns.Add(new DataColumn("ExpressType"));
            dt.Columns.Add(new DataColumn("Express"));
        }

        protected void WriteInCookie()
        {
            string proIds = "";

            foreach (DataRow dr in dt.Rows)
            {
                // Each row becomes seven pipe-separated fields, with text fields URL-encoded so a
                // '|' or ',' inside them cannot break the format. Entries are prepended, so rows A
                // then B give "B,A" once the trailing comma is trimmed; the order reverses on
                // every save.
                proIds = dr["ProductID"] + "|" + dr["Quantity"] + "|" + HttpUtility.UrlEncode(dr["Spec"].ToString()) + "|" + HttpUtility.UrlEncode(dr["Code"].ToString()) + "|" + HttpUtility.UrlEncode(dr["Note"].ToString()) + "|" + HttpUtility.UrlEncode(dr["ExpressType"].ToString()) + "|" + HttpUtility.UrlEncode(dr["Express"].ToString()) + "," + proIds;

            }
            proIds = proIds.TrimEnd(',');
            HttpCookie cookie = null;
            string key = HttpUtility.UrlEncode(userName);
            // An existing request cookie is reused and sent back with the new value; either way
            // the cart expires one year from now.
            if (HttpContext.Current.Request.Cookies[key] == null)
            {
                cookie = new HttpCookie(key);
            }
            else
            {
                cookie = HttpContext.Current.Request.Cookies[key];
                cookie.Value = null;
            }
            cookie.Value = proIds;
            cookie.Expires = DateTime.Now.AddYears(1);
            HttpContext.Current.Response.Cookies.Add(cookie);
        }


        /// <summary>
        /// Always starts from an empty table with the columns from BuildDataTables, so an absent or
        /// empty cookie yields an empty cart.
        /// </summary>
        protected void ReadCookie()
        {
            dt = null;
            BuildDataTables();
            string key = HttpUtility.UrlEncode(userName);
            if (HttpContext.Current.Request.Cookies[key] != null)
            {
                HttpCookie cookie = HttpContext.Current.Request.Cookies[key];
                string CookiesVals = cookie.Value;
                if (string.IsNullOrEmpty(CookiesVals))
                {
                    return;
                }

                foreach (string vals in CookiesVals.Split(','))
                {
                    string[] val = vals.Split('|');
                    // Entries with fewer than seven fields are skipped. The first two fields must
                    // be integers, or Convert.ToInt32 throws.
                    if (val.Length > 6)
                    {
                        AddDatatable(Convert.ToInt32(val[0]), Convert.ToInt32(val[1]), HttpUtility.UrlDecode(val[2]), HttpUtility.UrlDecode(val[3]), HttpUtility.UrlDecode(val[4]), HttpUtility.UrlDecode(val[5]), HttpUtility.UrlDecode(val[6]));
                    }

                }
            }
        }

        /// <summary>
        /// Looks up one product by id and appends a row with its name, Pp and price plus the given
        /// cart values. An empty price counts as 0, and TotalPrice is Quantity times price: 3 at
        /// 12.50 gives 37.50.
        /// </summary>
        public void AddDatatable(int ProductID, int Quantity, string Spec, string Code, string Note, string expresstype, string express)
        {
            string strxml = "<Products pagesize=\"1\" ID=\"" + ProductID + "\" needitem=\"ID,ProductName,Code,Spec,Price,pp\" orderby=\"ID desc\" />";
            DataSet dsProduct = (DataSet)BusinessRules.CFactory.CGetData(strxml);
            if (dsProduct.Tables.Count > 0)
            {
                if (dsProduct.Tables[0].Rows.Count > 0)
                {
                    DataRow row = dsProduct.Tables[0].Rows[0];

                    DataRow dr = dt.NewRow();
                    dr["ProductID"] = ProductID;
                    dr["ProductName"] = row["ProductName"].ToString();
                    dr["Pp"] = row["Pp"].ToString();
                    dr["Price"] = string.IsNullOrEmpty(row["Price"].ToString()) ? "0" : row["Price"].ToString();
                    dr["Quantity"] = Quantity;
                    dr["TotalPrice"] = Quantity * Convert.ToDecimal(string.IsNullOrEmpty(row["Price"].ToString()) ? "0" : row["Price"]);
                    dr["Spec"] = Spec;
                    dr["Code"] = Code;
                    dr["Note"] = Note;
                    dr["ExpressType"] = expresstype;
                    dr["Express"] = express;
                    dt.Rows.Add(dr);
                }
            }

        }

        /// <summary>
        /// Accepts names such as cb or jQuery.cb1, made of identifier segments joined by dots. The
        /// empty string fails because at least one character is required.
        /// </summary>
        private static bool IsCallbackName(string name)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(name, @"^[A-Za-z_$][A-Za-z0-9_$]*(\.[A-Za-z_$][A-Za-z0-9_$]*)*$");
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
