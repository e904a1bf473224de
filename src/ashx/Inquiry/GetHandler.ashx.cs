/*
 * Handles posted requests that create or update a purchase inquiry, read one back as a
 * pipe-delimited summary, or render its product rows as editable HTML table markup. ProcessRequest
 * reads the "method" field and calls one of three methods. Each method writes its output into the
 * shared result field, and ProcessRequest sends that field to the response only after the method
 * returns. AddInquiry parses delimited form text into SQL statements, escaping single quotes with
 * SafeSql, and sends them through a service client. It first creates company and member rows when
 * the service reports none. GetInquiry and GetInquiryProduct fetch rows by id from the same
 * service and format them.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Data.OleDb;
using System.Data;
using System.Text;
using EAD.Framework;
using PurchaseData.SDK;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

namespace nest.admin.ashx.Inquiry
{
    /// <summary>
    /// Because IsReusable returns false, each request gets a fresh instance, so the result field
    /// starts empty every time.
    /// </summary>
    public class GetHandler : IHttpHandler, IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // Any value other than the three names falls to the default branch, which answers
            // "Err".
            string method = Text.Post("method", Text.CheckGetEnum.QL_SQl);
            switch (method)
            {
                case "addInquiry":
                    AddInquiry();
                    break;
                case "getInquiry":
                    GetInquiry();
                    break;
                case "getInquiryProduct":
                    GetInquiryProduct();
                    break;
                default:
                    // The result field is still empty at this point, so the write after the switch
                    // adds nothing and the response is exactly "Err".
                    context.Response.Write("Err");
                    break;
            }
            // The handler methods only set result, so this single write is where every branch's
            // output reaches the client.
            context.Response.Write(result);
        }

        #region 添加采购单
        public void AddInquiry()
        {
            // An empty id means a new inquiry is inserted; a non-empty id means the existing
            // inquiry with that id is updated and its detail rows are replaced.
            string id = Text.Post("id", Text.CheckGetEnum.QL_SQl);
            //采购单详情
            string offerName = Text.Post("offername", Text.CheckGetEnum.QL_SQl);
            // Each field is read through Text.Post and then URL-decoded, so the client sends these
            // values percent-encoded.
            offerName = HttpUtility.UrlDecode(offerName);
            //采品商品列表
            string product = Text.Post("productlist", Text.CheckGetEnum.QL_SQl);
            product = HttpUtility.UrlDecode(product);
            //采购要求
            string demand = Text.Post("demand", Text.CheckGetEnum.QL_SQl);
            demand = HttpUtility.UrlDecode(demand);

            // A new key is generated even on update and then replaced by the escaped id, so iid is
            // always the inquiry key used in the detail rows.
            string iid = PrimaryKey.GetHalfUnixID();
            if (!string.IsNullOrEmpty(id))
            {
                iid = SafeSql(id);
            }
            //商品
            string[] offerFields = offerName.Split('|');
            // offername is expected as title|logistics|processing flag|open flag; fewer than four
            // parts makes an index throw. The title is escaped later, wherever it is used.
            string qid = offerFields[0].ToString();//标题
            string wl = SafeSql(offerFields[1].ToString());//物流
            string isexport = offerFields[2].ToString();//是否同意加工
            string isxuni = "现货/标准品";//是否同意加工
            // Only "1" selects the custom-made label; any other value, including empty, keeps the
            // stock label.
            if (isexport == "1")
            {
                isxuni = "加工/定制品";
            }
            string isOpen = offerFields[3].ToString();//是否公开
            string isOpenStr = "公开，所有人可见";//是否公开
            // Only "1" selects the not-public label; anything else stores the public label.
            if (isOpen == "1")
            {
                isOpenStr = "不公开，只接受推荐";
            }
            string dui = string.Empty;
            // Each match is one brace-delimited group without nested braces. For example,
            // "{a,...}{b,...}" gives two matches, and each becomes one parenthesised VALUES tuple,
            // comma-joined into dui.
            Regex reg = new Regex("({[^}]*})", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            MatchCollection MaC = reg.Matches(product);
            // With no matches dui stays empty, so every detail insert below ends at "values" with
            // no tuples.
            if (MaC.Count > 0) //如果选中了记录
            {
                for (int i = 0; i < MaC.Count; i++)
                {
                    //添加逗号
                    if (i != 0)
                        dui += ",";
                    Match MC = MaC[i];
                    //从匹配组中取出属性值
                    string str = MC.Result("$1").ToString();
                    // Fields are split on plain commas, so a product value containing a comma
                    // shifts every later field, and fewer than eight fields throws at index 6 or
                    // 7.
                    string[] productFields = str.Split(',');
                    string xxName = productFields[6];
                    string[] pictureAttach = xxName.Split('|');
                    // The match text keeps its braces, so field 0 starts with "{" and field 7 ends
                    // with "}"; both are stripped before use.
                    string sxName = productFields[7].Replace("}", "");
                    string[] fileAttach = sxName.Split('|');
                    productFields[0] = productFields[0].Replace("{", "");
                    productFields[7] = productFields[7].Replace("}", "");
                    //将其中的表单传到插入语句中
                    string xinxi = string.Empty;
                    string sxxinxi = string.Empty;
                    // Pictures are joined with "','" so they fill consecutive quoted columns. For
                    // example, "a|b" gives a','b, padding adds one "','", and inside the outer
                    // quotes this yields 'a','b','' for the three picture columns.
                    for (int z = 0; z < pictureAttach.Count(); z++)
                    {
                        if (z != 0)
                        {
                            xinxi += "','";
                        }
                        xinxi += SafeSql(pictureAttach[z]);
                    }
                    // Padding keeps exactly three picture values when fewer are given; an empty
                    // field splits into one empty element and gets two separators, giving three
                    // empty values.
                    if (pictureAttach.Count() < 3)
                    {
                        int zhi = 3 - pictureAttach.Count();
                        for (int p = 0; p < zhi; p++)
                        {
                            xinxi += "','";
                        }
                    }
                    // When the file field is empty the join is skipped, and the padding below
                    // still yields three empty file values.
                    if (!string.IsNullOrEmpty(productFields[7]))
                    {
                        for (int z = 0; z < fileAttach.Count(); z++)
                        {
                            if (z != 0)
                            {
                                sxxinxi += "','";
                            }
                            sxxinxi += SafeSql(fileAttach[z]);
                        }
                    }
                    if (fileAttach.Count() < 3)
                    {
                        int zhi = 3 - fileAttach.Count();
                        for (int p = 0; p < zhi; p++)
                        {
                            sxxinxi += "','";
                        }
                    }
                    // Tuple order follows the column list: a fresh detail ID, the inquiry key,
                    // then CID and ProductID set to 0 and Category set to a single space.
                    dui += "('" + PrimaryKey.GetHalfUnixID() + "','" + iid + "',";
                    dui += "'0','0',' ',";
                    // Field 2 goes to ProductNum, 3 to Unit, 5 to Remark, and 0 to Temp1 after
                    // Price 0.00 and IsDel 0. Then come the three picture values and the three
                    // file values, and finally field 1 to Temp2 and field 4 to Temp3.
                    dui += "'" + SafeSql(productFields[2]) + "','" + SafeSql(productFields[3]) + "','" + SafeSql(productFields[5]) + "','0.00','0','" + SafeSql(productFields[0]) + "','" + xinxi + "','" + sxxinxi + "','" + SafeSql(productFields[1]) + "','" + SafeSql(productFields[4]) + "')";
                }
            }

            // demand must have seven '?'-separated parts in the order deadline, purchase time,
            // area, postage, attachment, invoice and remark, or an index throws.
            string[] demandFields = demand.Split('?');
            string jiaoqi = SafeSql(demandFields[0].ToString());//交货期限
            string buyTime = SafeSql(demandFields[1].ToString());//采购时间
            string area = SafeSql(demandFields[2].ToString());//地区
            string isCost = SafeSql(demandFields[3].ToString());//是否包邮费
            string file = SafeSql(demandFields[4].ToString());//附件
            string fapiao = SafeSql(demandFields[5].ToString());//发票
            // remark is left unescaped here and escaped at each statement that uses it.
            string remark = demandFields[6].ToString();//备注
            // The selector placeholder text and a script "undefined" value are cleared so they are
            // not stored as real values.
            file = file.Replace("请选择", "");
            fapiao = fapiao.Replace("undefined", "");
            // The query asks for one Company row ordered by ID descending, so the company with the
            // highest ID is used; an empty result throws at Rows[0].
            string ssql = @"<Company pagesize=""1"" needitem=""ID,CID,Xuleihao,CompanyName"" orderby=""ID desc"" />";
            DataSet dsCompany = (DataSet)BusinessRules.CFactory.CGetData(ssql);
            string nestcid = dsCompany.Tables[0].Rows[0]["CID"].ToString();
            WebReference.Service1 WebClient = new WebReference.Service1();
            // The same CID loads the CompanyItem row whose CompanyName later fills member and
            // company inserts.
            DataTable dtje = WebClient.AllSeach_Data("CompanyItem", "*", 1, 1, "where [ID]=" + dsCompany.Tables[0].Rows[0]["CID"].ToString(), "ID", "0", "YOUR_ACCESS_KEY").Tables[0];
            NestService.NestService NestClient = new NestService.NestService();
            // The header with user id and password is attached before any call on the client; the
            // other two methods repeat this setup.
            NestService.MySoapHeader header = new NestService.MySoapHeader();
            header.UserID = "YOUR_USER_ID";
            header.Password = "YOUR_PASSWORD"; NestClient.MySoapHeaderValue = header;
            // There are three branches: the company has a member, the company exists without a
            // member, or the company has no row yet.
            DataTable dttje = NestClient.GetCompanyInfo(nestcid);
            if (dttje.Rows.Count > 0)
            {
                string comid = dttje.Rows[0]["ID"].ToString();
                DataTable dtt = NestClient.GetPUmemberInfo(comid);
                if (dtt.Rows.Count > 0)
                {
                    string memID = dtt.Rows[0]["ID"].ToString();
                    string memUserName = SafeSql(dtt.Rows[0]["UserName"].ToString());
                    if (!string.IsNullOrEmpty(id))
                    {
                        // The update rewrites the descriptive columns only; UserID, UserName and
                        // CreateTime keep their stored values.
                        string sql1 = "update B2B_Inquiry set InqueryTitle='" + qid.Replace("'", "''") + "',ExpirationDate='" + jiaoqi + "',IsTicket='" + fapiao + "',Remark='" + remark.Replace("'", "''") + "',Area='" + area + "',ProductCategory='" + isxuni + "',ReceiptDate='" + buyTime + "',Calculation='" + isCost + "',Documentation='" + file + "',PublicDemand='" + isOpenStr + "',Temp2='" + wl + "' where ID='" + SafeSql(id) + "'";
                        string jg1 = NestClient.HandleB2BInfo(sql1);
                        string sql2 = "delete B2B_InquiryDetail where InquiryID='" + SafeSql(id) + "'";
                        string sql3 = @"insert into [NestB2B].[dbo].[B2B_InquiryDetail] (ID,InquiryID,CID,ProductID,Category,ProductNum,Unit,Remark,Price,IsDel,Temp1,PictureAttach1,PictureAttach2,PictureAttach3,FileAttach1,FileAttach2,FileAttach3,Temp2,Temp3)values" + dui;
                        //删旧明细与插新明细同一批执行：插入不成（如没有产品）时旧明细不删
                        string jg3 = NestClient.HandleB2BInfo(sql2 + ";" + sql3);

                        // Success requires each response to equal this exact JSON text, so any
                        // other formatting of a success reply is treated as an error.
                        if (jg1 == "{\"Success\":\"true\"}" && jg3 == "{\"Success\":\"true\"}")
                        {
                            result = "success";
                        }
                        else
                        {
                            result = "Err";
                        }
                    }
                    else
                    {
                        //存储在新表中
                        string sql1 = @"insert into [NestB2B].[dbo].[B2B_Inquiry] (ID,UserID,UserName,InqueryTitle,InqueryType,CreateTime,ExpirationDate,RecieverAddress,IsRevenue,IsTicket,Remark,MainBusiness,IsBrand,Cycle,Area,Payment,ProductCategory,ReceiptDate,Calculation,Documentation,Quotations,PublicDemand,IsCaiGou,Temp2)values('" + iid + "','" + memID + "','" + memUserName + "','" + SafeSql(qid) + "','0','" + System.DateTime.Now.ToString() + "','" + jiaoqi + "',' ',' ','" + fapiao + "','" + SafeSql(remark) + "',' ',' ',' ','" + area + "',' ','" + isxuni + "','" + buyTime + "','" + isCost + "','" + file + "',' ','" + isOpenStr + "','1','" + wl + "')";
                        //存储在新子库中
                        string sql3 = @"insert into [NestB2B].[dbo].[B2B_InquiryDetail] (ID,InquiryID,CID,ProductID,Category,ProductNum,Unit,Remark,Price,IsDel,Temp1,PictureAttach1,PictureAttach2,PictureAttach3,FileAttach1,FileAttach2,FileAttach3,Temp2,Temp3)values" + dui;
                        // The header and detail inserts are sent as separate calls, so the detail
                        // call is made even when the header insert did not succeed.
                        string jg1 = NestClient.HandleB2BInfo(sql1);
                        string jg3 = NestClient.HandleB2BInfo(sql3);

                        if (jg1 == "{\"Success\":\"true\"}" && jg3 == "{\"Success\":\"true\"}")
                        {
                            result = "success";
                        }
                        else
                        {
                            result = "Err";
                        }
                    }
                }
                else
                {
                    // A new member ID is generated and linked to the found company ID comid, and
                    // this ID becomes the inquiry's UserID below.
                    string memID = PrimaryKey.GetHalfUnixID();
                    // UserName, CompanyName and NickName all take the company name, with
                    // MemberType '2'.
                    string sql1 = "insert into [purchasedata].[dbo].[PU_Member](ID,UserName,CompanyName,Pwd,RegisterTime,CID,IsDel,Xlh,AppUrl,MemberType,NickName)values('" + memID + "','" + SafeSql(dtje.Rows[0]["CompanyName"].ToString()) + "','" + SafeSql(dtje.Rows[0]["CompanyName"].ToString()) + "','E10ADC3949BA59ABBE56E057F20F883E','" + System.DateTime.Now.ToString() + "','" + comid + "','0','','','2','" + SafeSql(dtje.Rows[0]["CompanyName"].ToString()) + "')";
                    string jg1 = NestClient.HandlePUMemberInfo(sql1);

                    //存储在新表中
                    string sql2 = @"insert into [NestB2B].[dbo].[B2B_Inquiry] (ID,UserID,UserName,InqueryTitle,InqueryType,CreateTime,ExpirationDate,RecieverAddress,IsRevenue,IsTicket,Remark,MainBusiness,IsBrand,Cycle,Area,Payment,ProductCategory,ReceiptDate,Calculation,Documentation,Quotations,PublicDemand,IsCaiGou,Temp2)values('" + iid + "','" + memID + "','" + SafeSql(dtje.Rows[0]["CompanyName"].ToString()) + "','" + SafeSql(qid) + "','0','" + System.DateTime.Now.ToString() + "','" + jiaoqi + "',' ',' ','" + fapiao + "','" + SafeSql(remark) + "',' ',' ',' ','" + area + "',' ','" + isxuni + "','" + buyTime + "','" + isCost + "','" + file + "',' ','" + isOpenStr + "','1','" + wl + "')";
                    //存储在新子库中
                    string sql3 = @"insert into [NestB2B].[dbo].[B2B_InquiryDetail] (ID,InquiryID,CID,ProductID,Category,ProductNum,Unit,Remark,Price,IsDel,Temp1,PictureAttach1,PictureAttach2,PictureAttach3,FileAttach1,FileAttach2,FileAttach3,Temp2,Temp3)values" + dui;
                    // The inquiry is sent after the member insert, but its outcome is not checked
                    // before the inquiry and detail calls go out.
                    string jg2 = NestClient.HandleB2BInfo(sql2);
                    string jg3 = NestClient.HandleB2BInfo(sql3);

                    // All three calls must report success; any single failure makes the whole
                    // request answer "Err".
                    if (jg1 == "{\"Success\":\"true\"}" && jg2 == "{\"Success\":\"true\"}" && jg3 == "{\"Success\":\"true\"}")
                    {
                        result = "success";
                    }
                    else
                    {
                        result = "Err";
                    }
                }
            }
            else
            {
                // This empty table is replaced by the re-query after the company insert.
                DataTable dt = new DataTable();
                string memID = PrimaryKey.GetHalfUnixID();
                // The company row stores nestcid in NestCid, which lets GetCompanyInfo find it
                // immediately afterwards.
                string sql360 = "insert into [sq_nest360r].[dbo].[CompanyItem](CompanyName,createtime,state,IsDel,ShopType,NestCid)values('" + SafeSql(dtje.Rows[0]["CompanyName"].ToString()) + "','" + System.DateTime.Now.ToString() + "','1','0','3','" + nestcid + "')";
                string jg360 = NestClient.Handle360Info(sql360);
                // The re-query must follow the insert to obtain the new company's ID; if nothing
                // was inserted, Rows[0] throws.
                dt = NestClient.GetCompanyInfo(nestcid);
                string rqCid = dt.Rows[0]["ID"].ToString();
                string sql1 = "insert into [purchasedata].[dbo].[PU_Member](ID,UserName,CompanyName,Pwd,RegisterTime,CID,IsDel,Xlh,AppUrl,MemberType,NickName)values('" + memID + "','" + SafeSql(dtje.Rows[0]["CompanyName"].ToString()) + "','" + SafeSql(dtje.Rows[0]["CompanyName"].ToString()) + "','E10ADC3949BA59ABBE56E057F20F883E','" + System.DateTime.Now.ToString() + "','" + rqCid + "','0','','','2','" + SafeSql(dtje.Rows[0]["CompanyName"].ToString()) + "')";
                string jg1 = NestClient.HandlePUMemberInfo(sql1);

                //存储在新表中
                string sql2 = @"insert into [NestB2B].[dbo].[B2B_Inquiry] (ID,UserID,UserName,InqueryTitle,InqueryType,CreateTime,ExpirationDate,RecieverAddress,IsRevenue,IsTicket,Remark,MainBusiness,IsBrand,Cycle,Area,Payment,ProductCategory,ReceiptDate,Calculation,Documentation,Quotations,PublicDemand,IsCaiGou,Temp2)values('" + iid + "','" + memID + "','" + SafeSql(dtje.Rows[0]["CompanyName"].ToString()) + "','" + SafeSql(qid) + "','0','" + System.DateTime.Now.ToString() + "','" + jiaoqi + "',' ',' ','" + fapiao + "','" + SafeSql(remark) + "',' ',' ',' ','" + area + "',' ','" + isxuni + "','" + buyTime + "','" + isCost + "','" + file + "',' ','" + isOpenStr + "','1','" + wl + "')";
                //存储在新子库中
                string sql3 = @"insert into [NestB2B].[dbo].[B2B_InquiryDetail] (ID,InquiryID,CID,ProductID,Category,ProductNum,Unit,Remark,Price,IsDel,Temp1,PictureAttach1,PictureAttach2,PictureAttach3,FileAttach1,FileAttach2,FileAttach3,Temp2,Temp3)values" + dui;
                string jg2 = NestClient.HandleB2BInfo(sql2);
                string jg3 = NestClient.HandleB2BInfo(sql3);

                // Four service calls contribute here, and only when all four match the success
                // text is the answer "success".
                if (jg360 == "{\"Success\":\"true\"}" && jg1 == "{\"Success\":\"true\"}" && jg2 == "{\"Success\":\"true\"}" && jg3 == "{\"Success\":\"true\"}")
                {
                    result = "success";
                }
                else
                {
                    result = "Err";
                }
            }
        }
        #endregion

        #region 查看采购单
        //查看采购单
        public void GetInquiry()
        {
            // The id is passed to the service unchanged for both the header row and its products.
            string id = Text.Post("id", Text.CheckGetEnum.QL_SQl);
            NestService.NestService NestClient = new NestService.NestService();
            NestService.MySoapHeader header = new NestService.MySoapHeader();
            header.UserID = "YOUR_USER_ID";
            header.Password = "YOUR_PASSWORD"; NestClient.MySoapHeaderValue = header;
            DataTable dt = NestClient.GetCaiGouById(id);
            if (dt.Rows.Count > 0)
            {
                // Eleven values are appended in fixed order, each followed by '|', and the client
                // reads them by position; a '|' inside a stored value shifts every later position.
                result += dt.Rows[0]["InqueryTitle"] + "|";
                result += dt.Rows[0]["ProductCategory"] + "|";
                result += dt.Rows[0]["Temp2"] + "|";
                result += dt.Rows[0]["PublicDemand"] + "|";
                // ExpirationDate is parsed with the current culture and reduced to yyyy-MM-dd; a
                // value that does not parse throws.
                result += (DateTime.Parse(dt.Rows[0]["ExpirationDate"].ToString())).ToString("yyyy-MM-dd") + "|";
                result += dt.Rows[0]["ReceiptDate"] + "|";
                result += dt.Rows[0]["Area"] + "|";
                result += dt.Rows[0]["Calculation"] + "|";
                result += dt.Rows[0]["Documentation"] + "|";
                result += dt.Rows[0]["IsTicket"] + "|";
                result += dt.Rows[0]["Remark"] + "|";
            }
            DataTable dts = NestClient.GetProductById(id);
            // The product row count minus one is always appended last. For example, three rows
            // give "2" and none give "-1"; if the inquiry row is missing, this number is the whole
            // result.
            result += (dts.Rows.Count - 1).ToString();
        }
        #endregion

        #region 列表具体信息
        //列表具体信息
        public void GetInquiryProduct()
        {
            string id = Text.Post("id", Text.CheckGetEnum.QL_SQl);
            NestService.NestService NestClient = new NestService.NestService();
            NestService.MySoapHeader header = new NestService.MySoapHeader();
            header.UserID = "YOUR_USER_ID";
            header.Password = "YOUR_PASSWORD"; NestClient.MySoapHeaderValue = header;
            // Each product row becomes one table row, and the counter i numbers its element ids as
            // pro0_, pro1_ and so on.
            DataTable dt = NestClient.GetProductById(id);
            StringBuilder build = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                int i = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    build.Append("  <tr class=\"pro_list_con productid\">  <td class=\"w300 pr\"> <i class=\"pro_dele pa\" style=\"display: none;\"></i>");
                    // Stored values are HTML-encoded before being placed in attributes or element
                    // text.
                    build.Append(" <div class=\"web_link pr\"> <input type=\"text\" id=\"pro" + i + "_name\" class=\"pro_in name_in\" value=\"" + HttpUtility.HtmlEncode(dr["Temp1"]) + "\"></div></td>");
                    build.Append("  <td class=\"w140\"> <div class=\"purTdWek\"> <b id=\"pro" + i + "_time\">" + HttpUtility.HtmlEncode(dr["Temp2"]) + "</b>");
                    build.Append("   <ul><li><span>每年</span></li> <li><span>每月</span></li><li><span>每周</span></li> <div class=\"last\">");
                    build.Append(" <span> <input type=\"text\" class=\"wekIn\"></span><a href=\"javascript:void(0)\" class=\"Radius\">确定</a></div></ul>");
                    build.Append("</div></td><td class=\"w90\"> <input type=\"text\" id=\"pro" + i + "_num\" class=\"pro_in num_in text_c\" value=\"" + HttpUtility.HtmlEncode(dr["ProductNum"]) + "\"></td>");
                    build.Append("  <td class=\"w90\"> <input type=\"text\" id=\"pro" + i + "_unit\" class=\"pro_in unit_in text_c\" value=\"" + HttpUtility.HtmlEncode(dr["Unit"]) + "\"></td>");
                    build.Append("<td class=\"w110\"><div class=\"purAsk\">  <b id=\"pro" + i + "_need\">" + HttpUtility.HtmlEncode(dr["Temp3"]) + "</b>");
                    build.Append("<ul> <li><span>是，需要</span></li>  <li><span>否，不需要</span></li></ul>   </div>  </td>");
                    build.Append("   <td class=\"w172\">  <div class=\"purText\"> <textarea id=\"pro" + i + "_remark\">" + HttpUtility.HtmlEncode(dr["Remark"]) + "</textarea> </div></td>");
                    build.Append("   <td class=\"w110\"> <div class=\"file_fj upload_con\"><a href=\"javascript:void(0)\" class=\"upload upload_pic_h pr upload_file_h\">上传图片<i></i>");
                    build.Append("  <input name=\"pro" + i + "_file0\" type=\"file\" class=\"in_file pa\"></a>");
                    build.Append("<div class=\"upload_warp pa fs12\" style=\"display: none;\">    <div class=\"file_list\">   <ul class=\"pro" + i + "_ul0 pro_ul0\">");
                    // pic collects the non-empty picture paths, each followed by '|', while build2
                    // collects one list item per picture.
                    string pic = ""; StringBuilder build2 = new StringBuilder();
                    if (!string.IsNullOrEmpty(dr["PictureAttach1"].ToString()))
                    {
                        pic += dr["PictureAttach1"].ToString() + "|";
                        // The image source is the fixed host prefix followed by the stored path,
                        // so stored paths are expected to begin with a slash.
                        build2.Append("  <li class=\"up_pic\"><span class=\"fl\" style=\"overflow: hidden;white-space: nowrap;word-break: break-all;text-overflow: ellipsis;width: 350px;\"><em></em>" + HttpUtility.HtmlEncode(dr["PictureAttach1"]) + "</span><i class=\"fr file_close file_del\"></i><div class=\"pic_list fl\"><h2><img src=\"http://img.shop.example" + HttpUtility.HtmlEncode(dr["PictureAttach1"]) + "\" width=\"120\" height=\"120\"></h2></div></li>");
                    }
                    if (!string.IsNullOrEmpty(dr["PictureAttach2"].ToString()))
                    {
                        pic += dr["PictureAttach2"].ToString() + "|";
                        build2.Append("  <li class=\"up_pic\"><span class=\"fl\" style=\"overflow: hidden;white-space: nowrap;word-break: break-all;text-overflow: ellipsis;width: 350px;\"><em></em>" + HttpUtility.HtmlEncode(dr["PictureAttach2"]) + "</span><i class=\"fr file_close file_del\"></i><div class=\"pic_list fl\"><h2><img src=\"http://img.shop.example" + HttpUtility.HtmlEncode(dr["PictureAttach2"]) + "\" width=\"120\" height=\"120\"></h2></div></li>");
                    }
                    if (!string.IsNullOrEmpty(dr["PictureAttach3"].ToString()))
                    {
                        pic += dr["PictureAttach3"].ToString() + "|";
                        build2.Append("  <li class=\"up_pic\"><span class=\"fl\" style=\"overflow: hidden;white-space: nowrap;word-break: break-all;text-overflow: ellipsis;width: 350px;\"><em></em>" + HttpUtility.HtmlEncode(dr["PictureAttach3"]) + "</span><i class=\"fr file_close file_del\"></i><div class=\"pic_list fl\"><h2><img src=\"http://img.shop.example" + HttpUtility.HtmlEncode(dr["PictureAttach3"]) + "\" width=\"120\" height=\"120\"></h2></div></li>");
                    }
                    if (!string.IsNullOrEmpty(pic))
                    {
                        // The trailing separator is dropped, so "a|b|" becomes "a|b"; when no
                        // picture exists pic stays empty.
                        pic = pic.Substring(0, pic.Length - 1);
                    }
                    // The hidden input carries the joined picture list for the client, placed
                    // before the rendered picture items.
                    build.Append("         <input type=\"hidden\" id=\"pro" + i + "-attach0\" class=\"pro_attach\" value=\"" + HttpUtility.HtmlEncode(pic) + "\">" + build2.ToString() + "</ul> </div><h6 class=\"clearfix\"> </h6>  <div class=\"pic_bottom fs14 fw text_c border_t\">单个商品只能上传3个图片哦</div>");
                    build.Append(" </div></div> <div class=\"file_fj upload_con\"> <a href=\"javascript:void(0)\" class=\"upload upload_file_h pr\">上传附件<i></i>");
                    build.Append(" <input name=\"pro" + i + "_file1\" type=\"file\" class=\"in_file pa\"></a> <div class=\"upload_warp pa fs12\" style=\"display: none;\">");
                    build.Append(" <div class=\"file_list\"><ul class=\"pro0_ul1 pro_ul1\">");
                    // File paths are gathered the same way, each followed by '|', and build3 holds
                    // their list items.
                    string file = ""; StringBuilder build3 = new StringBuilder();
                    if (!string.IsNullOrEmpty(dr["FileAttach1"].ToString()))
                    {
                        file += dr["FileAttach1"].ToString() + "|";
                        build3.Append("   <li class=\"up_file\"><span class=\"fl\" style=\"overflow: hidden;white-space: nowrap;word-break: break-all;text-overflow: ellipsis;width: 350px;\"><em></em>" + HttpUtility.HtmlEncode(dr["FileAttach1"]) + "<div style=\"display:none;\"><img src=\"http://img.shop.example" + HttpUtility.HtmlEncode(dr["FileAttach1"]) + "\" width=\"120\" height=\"120\"></div></span><i class=\"fr file_close file_del\"></i></li>");
                    }
                    if (!string.IsNullOrEmpty(dr["FileAttach2"].ToString()))
                    {
                        file += dr["FileAttach2"].ToString() + "|";
                        build3.Append("   <li class=\"up_file\"><span class=\"fl\" style=\"overflow: hidden;white-space: nowrap;word-break: break-all;text-overflow: ellipsis;width: 350px;\"><em></em>" + HttpUtility.HtmlEncode(dr["FileAttach2"]) + "<div style=\"display:none;\"><img src=\"http://img.shop.example" + HttpUtility.HtmlEncode(dr["FileAttach2"]) + "\" width=\"120\" height=\"120\"></div></span><i class=\"fr file_close file_del\"></i></li>");
                    }
                    if (!string.IsNullOrEmpty(dr["FileAttach3"].ToString()))
                    {
                        file += dr["FileAttach3"].ToString() + "|";
                        build3.Append("   <li class=\"up_file\"><span class=\"fl\" style=\"overflow: hidden;white-space: nowrap;word-break: break-all;text-overflow: ellipsis;width: 350px;\"><em></em>" + HttpUtility.HtmlEncode(dr["FileAttach3"]) + "<div style=\"display:none;\"><img src=\"http://img.shop.example" + HttpUtility.HtmlEncode(dr["FileAttach3"]) + "\" width=\"120\" height=\"120\"></div></span><i class=\"fr file_close file_del\"></i></li>");
                    }

                    // The joined file list is HTML-encoded into its hidden input, followed by the
                    // file items.
                    build.Append("   <input type=\"hidden\" id=\"pro" + i + "-attach1\" class=\"pro_attach1\" value=\"" + HttpUtility.HtmlEncode(file) + "\">" + build3.ToString());
                    build.Append("    </ul> </div> <h6 class=\"clearfix\"> </h6> <div class=\"pic_bottom fs14 fw text_c border_t\"> 单个商品只能上传3个附件,文件只能是图片或者压缩文件哦</div> </div>  </div> </td>  </tr>");
                    i++;
                }
            }
            // result is assigned rather than appended, so it is the empty string when the inquiry
            // has no products.
            result = build.ToString();
        }
        #endregion

        #region SQL转义
        /// <summary>
        /// Each single quote is doubled so the value stays inside one quoted SQL literal; for
        /// example O'Neil becomes O''Neil, and null is returned as null.
        /// </summary>
        private static string SafeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// Returning false makes ASP.NET create a new handler per request, which keeps the result
        /// field from leaking between requests.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        #region 全局变量
        /// <summary>
        /// GetInquiry appends to this field with +=, so its empty starting value decides what that
        /// method returns.
        /// </summary>
        private string result = string.Empty;
        #endregion
    }
}
