/*
 * Answers JSONP price questions for a product by quantity. Every method first finds the product's
 * inventory row by id and then loads that row's price-range rows. Each range text is either "a-b"
 * or "≥a", and splitting on "-" and "≥" gives one or two numbers. getprice returns the price of
 * the range containing the quantity, or else the highest price. getandvalidate returns the
 * matching price, or else "False:" plus the first number of the highest-priced range. validatenum
 * returns that first number alone. Products flagged IsSkuTradeSupported stop early. Response.End
 * aborts the request thread, so the code after it does not run, but the finally blocks still
 * dispose the DataSets.
 */
using System;
using System.Web;
using System.Data;

using BusinessRules;

namespace nest.admin.ashx
{
    /// <summary>
    /// Aliproduct 的摘要说明
    /// </summary>
    public class Aliproduct : IHttpHandler
    {
        /// <summary>
        /// method:getprice-获取商品价格
        ///        getandvalidate-获取商品价格并验证购买数量
        ///        validatenum-验证起订数量
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            // method selects the branch; quantity is read only by getprice and getandvalidate, and
            // id by every branch.
            string method = context.Request["method"];
            string quantity = context.Request["quantity"];
            string id = context.Request["id"];

            string jsoncallback = (HttpContext.Current.Request["jsoncallback"] ?? "").Trim();
            if (!ValideLogin.IsCallbackName(jsoncallback))
            {
                jsoncallback = string.Empty;
            }

            // Any other method value, including a missing one, gets an empty retValue.
            switch (method)
            {
                case "getprice":
                    // SecurityElement.Escape turns quotes, angle brackets and ampersands into XML
                    // entities, so the id stays inside the IdProduct attribute of the query text.
                    DataSet ds1 = (DataSet)CFactory.CGetData("<NInventory needitem=\"*\" IdProduct=\"" + System.Security.SecurityElement.Escape(id) + "\"/>", string.Empty);
                    try
                    {
                        if (ds1 != null && ds1.Tables.Count > 0)
                        {
                            if (ds1.Tables[0].Rows.Count > 0)
                            {
                                // A SKU product ends the response with nothing written, so the
                                // client receives an empty body.
                                if (ds1.Tables[0].Rows[0]["IsSkuTradeSupported"].ToString() == "True")//SKU商品直接返回空值
                                {
                                    context.Response.End();
                                }

                                // Only the first inventory row's Id is used, even when several
                                // rows share the product id.
                                DataSet ds = (DataSet)CFactory.CGetData("<NPriceRange needitem=\"*\" IdNInventory=\"" + ds1.Tables[0].Rows[0]["Id"].ToString() + "\"/>", string.Empty);
                                try
                                {
                                    if (ds != null && ds.Tables.Count > 0)
                                    {
                                        if (ds.Tables[0].Rows.Count > 0)
                                        {
                                            DataView dv = ds.Tables[0].DefaultView;
                                            // Sorting the DefaultView does not reorder
                                            // ds.Tables[0].Rows. The sorted copy in table supplies
                                            // only the top price here, while the loop below walks
                                            // the rows in stored order.
                                            dv.Sort = "Price desc";
                                            DataTable table = dv.ToTable();

                                            // The highest price, used as the answer when no range
                                            // contains the quantity.
                                            string lastPrice = table.Rows[0]["Price"].ToString();//取最后一个价格区间的进价
                                            foreach (DataRow item in ds.Tables[0].Rows)
                                            {
                                                string rangeVal = item["Range"].ToString();//取价格区间

                                                // Example: "10-49" splits to ["10", "49"] and "≥50"
                                                // to ["50"]. Any other text that yields no number or
                                                // more than two is skipped.
                                                string[] val = rangeVal.Split(new string[2] { "-", "≥" }, StringSplitOptions.RemoveEmptyEntries);
                                                if (val.Length == 1)//如果单个值 例如：≥5
                                                {
                                                    // Convert.ToInt32 turns a missing quantity into 0. A
                                                    // non-numeric quantity or range bound throws
                                                    // FormatException, which leaves this handler after
                                                    // the finally blocks dispose the DataSets.
                                                    if (Convert.ToInt32(quantity) >= Convert.ToInt32(val[0]))
                                                    {
                                                        //返回报价
                                                        context.Response.Write(jsoncallback + "({\"retValue\":\"" + item["Price"].ToString() + "\"})");
                                                        context.Response.End();
                                                    }
                                                }
                                                else if (val.Length == 2)//如果区间值
                                                {
                                                    // Both bounds are inclusive. Example: rows "1-9" at
                                                    // 10, "10-49" at 8 and "≥50" at 6 with quantity 20
                                                    // return 8, and the first matching row in stored
                                                    // order wins.
                                                    if (Convert.ToInt32(quantity) >= Convert.ToInt32(val[0]) && Convert.ToInt32(quantity) <= Convert.ToInt32(val[1]))
                                                    {
                                                        //返回报价
                                                        context.Response.Write(jsoncallback + "({\"retValue\":\"" + item["Price"].ToString() + "\"})");
                                                        context.Response.End();
                                                    }
                                                }
                                            }
                                            // Reached when no range matched. Example: quantity 0
                                            // against the ranges above returns the top price, 10.
                                            if (lastPrice != "")
                                            {
                                                context.Response.Write(jsoncallback + "({\"retValue\":\"" + lastPrice + "\"})");
                                                context.Response.End();
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    if (ds != null)
                                        ds.Dispose();
                                }
                            }
                        }

                        // Reached when the product, its inventory row or its price rows are
                        // missing, or when the top price is empty.
                        context.Response.Write(jsoncallback + "({\"retValue\":\"Err\"})");
                        context.Response.End();
                    }
                    finally
                    {
                        if (ds1 != null)
                            ds1.Dispose();
                    }
                    break;
                case "getandvalidate":
                    string startMoq = "";//起订数量
                    // Same inventory lookup as getprice, with the same escaping of id.
                    DataSet ds2 = (DataSet)CFactory.CGetData("<NInventory needitem=\"*\" IdProduct=\"" + System.Security.SecurityElement.Escape(id) + "\"/>", string.Empty);
                    try
                    {
                        if (ds2 != null && ds2.Tables.Count > 0)
                        {
                            if (ds2.Tables[0].Rows.Count > 0)
                            {
                                if (ds2.Tables[0].Rows[0]["IsSkuTradeSupported"].ToString() == "True")//SKU商品直接返回空值
                                {
                                    context.Response.End();
                                }

                                DataSet ds = (DataSet)CFactory.CGetData("<NPriceRange needitem=\"*\" IdNInventory=\"" + ds2.Tables[0].Rows[0]["Id"].ToString() + "\"/>", string.Empty);
                                try
                                {
                                    if (ds != null && ds.Tables.Count > 0)
                                    {
                                        if (ds.Tables[0].Rows.Count > 0)
                                        {
                                            // Unlike getprice, this branch walks the sorted copy,
                                            // so ranges are tried from highest price to lowest.
                                            DataView dv = ds.Tables[0].DefaultView;
                                            dv.Sort = "Price desc";
                                            DataTable table = dv.ToTable();

                                            int index = 0;
                                            foreach (DataRow item in table.Rows)
                                            {
                                                string rangeVal = item["Range"].ToString();//取价格区间

                                                // Same split rules as getprice: one number means an
                                                // open-ended "≥a" range and two numbers an inclusive
                                                // "a-b" range.
                                                string[] val = rangeVal.Split(new string[2] { "-", "≥" }, StringSplitOptions.RemoveEmptyEntries);
                                                if (val.Length == 1)//如果单个值 例如：≥5
                                                {
                                                    if (Convert.ToInt32(quantity) >= Convert.ToInt32(val[0]))
                                                    {
                                                        //返回报价
                                                        context.Response.Write(jsoncallback + "({\"retValue\":\"" + item["Price"].ToString() + "\"})");
                                                        context.Response.End();
                                                    }
                                                }
                                                else if (val.Length == 2)//如果区间值
                                                {
                                                    // Both bounds are inclusive, and the first matching
                                                    // row in the sorted order ends the response with its
                                                    // price.
                                                    if (Convert.ToInt32(quantity) >= Convert.ToInt32(val[0]) && Convert.ToInt32(quantity) <= Convert.ToInt32(val[1]))
                                                    {
                                                        //返回报价
                                                        context.Response.Write(jsoncallback + "({\"retValue\":\"" + item["Price"].ToString() + "\"})");
                                                        context.Response.End();
                                                    }
                                                }


                                                // Remembers the first number of the highest-priced
                                                // range as the minimum order quantity. Example: with
                                                // "1-9" at 10 first and quantity 0, the answer is
                                                // "False:1".
                                                if (index == 0)
                                                    startMoq = val[0];

                                                index++;
                                            }
                                            // An empty startMoq means the sorted table had no
                                            // usable first row, and the code falls through to
                                            // "Err".
                                            if (startMoq != "")
                                            {
                                                context.Response.Write(jsoncallback + "({\"retValue\":\"False:" + startMoq + "\"})");
                                                context.Response.End();
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    if (ds != null)
                                        ds.Dispose();
                                }
                            }
                        }

                        context.Response.Write(jsoncallback + "({\"retValue\":\"Err\"})");
                        context.Response.End();
                    }
                    finally
                    {
                        if (ds2 != null)
                            ds2.Dispose();
                    }
                    break;
                case "validatenum":
                    int moqValue = 0;//调价格区间，获取起订数量
                    // Looks up the same inventory row as the other branches; quantity is not used
                    // here.
                    DataSet ds3 = (DataSet)CFactory.CGetData("<NInventory needitem=\"*\" IdProduct=\"" + System.Security.SecurityElement.Escape(id) + "\"/>", string.Empty);
                    try
                    {
                        if (ds3 != null && ds3.Tables.Count > 0)
                        {
                            if (ds3.Tables[0].Rows.Count > 0)
                            {
                                #region Sku
                                // A SKU product answers with an empty retValue rather than an
                                // empty body.
                                if(ds3.Tables[0].Rows[0]["IsSkuTradeSupported"].ToString()=="True")                    
                                {
                                     context.Response.Write(jsoncallback + "({\"retValue\":\"\"})");
                                    context.Response.End();
                                }
                                #endregion
                                DataSet ds = (DataSet)CFactory.CGetData("<NPriceRange needitem=\"*\" IdNInventory=\"" + ds3.Tables[0].Rows[0]["Id"].ToString() + "\"/>", string.Empty);
                                try
                                {
                                    if (ds != null && ds.Tables.Count > 0)
                                    {
                                        if (ds.Tables[0].Rows.Count > 0)
                                        {
                                            DataView dv = ds.Tables[0].DefaultView;
                                            dv.Sort = "Price desc";
                                            DataTable table = dv.ToTable();

                                            // Only the highest-priced range is read; its first
                                            // number is taken as the minimum order quantity.
                                            string rangeVal = table.Rows[0]["Range"].ToString();//取价格区间

                                            string[] val = rangeVal.Split(new string[2] { "-", "≥" }, StringSplitOptions.RemoveEmptyEntries);
                                            // A range text with no numbers counts as a minimum of
                                            // 1.
                                            if (val.Length < 1)
                                            {
                                                val = new string[] { "1" };
                                            }
                                            moqValue = Convert.ToInt32(val[0]);
                                        }
                                    }
                                }
                                finally
                                {
                                    if (ds != null)
                                        ds.Dispose();
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (ds3 != null)
                            ds3.Dispose();
                    }

                    // Written after the finally blocks, because this branch does not call
                    // Response.End. A missing product, no price rows, or a first number of 0 or
                    // less all give "Err".
                    if (moqValue > 0)
                    {
                        context.Response.Write(jsoncallback + "({\"retValue\":\"" + moqValue + "\"})");
                    }
                    else
                    {
                        context.Response.Write(jsoncallback + "({\"retValue\":\"Err\"})");
                    }
                    break;
                default:
                    context.Response.Write(jsoncallback + "({\"retValue\":\"\"})");
                    break;
            }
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
