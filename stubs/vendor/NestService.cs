// 替身: 厂商平台的 SOAP 服务 NestService.asmx (版本订单、行业列表、帮助、采购平台的公司/会员/询价单、
// 站内消息与手机推送)。SOAP 头 MySoapHeader 的用户名和密码不检查。
// 推送 (PushSend) 不连推送平台, 只把推送记在 PushLog 表里。
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Services;
using System.Web.Services.Protocols;
using Npgsql;
using NpgsqlTypes;

namespace vendor
{
    /// <summary>调用方身份 (SOAP 头)</summary>
    public class MySoapHeader : SoapHeader
    {
        public string UserID;
        public string Password;
    }

    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class NestService : WebService
    {
        const string Success = "{\"Success\":\"true\"}";
        const string Failure = "{\"Success\":\"false\"}";

        public MySoapHeader MySoapHeaderValue;

        /// <summary>序列号对应的版本订单 (tname 版本名, otime 开始, endtime 到期), 最新的在前</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public DataTable GetOrderInfo(string xlh)
        {
            return VendorDb.Query("select ID, xlh, tname, otime, endtime from OrderInfo where xlh = @xlh order by otime desc",
                "OrderInfo", VendorDb.Text("xlh", xlh));
        }

        /// <summary>行业列表 (id, type)</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public DataTable Getplatlist()
        {
            return VendorDb.Query("select id, type from PlatList order by id", "PlatList");
        }

        /// <summary>帮助列表; keyCode 为空时取全部</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public DataTable GetCmsHelpListMethod(string keyCode)
        {
            if (string.IsNullOrEmpty(keyCode))
                return VendorDb.Query("select ID, MenuName, KeyCode, KeyName, Memo from CmsHelp order by ID", "CmsHelp");
            return VendorDb.Query("select ID, MenuName, KeyCode, KeyName, Memo from CmsHelp where KeyCode = @KeyCode order by ID",
                "CmsHelp", VendorDb.Text("KeyCode", keyCode));
        }

        /// <summary>采购平台上对应网站公司 (CompanyItem.NestCid) 的公司</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public DataTable GetCompanyInfo(string nestCid)
        {
            return VendorDb.Query("select * from CompanyItem where NestCid = @NestCid order by ID", "CompanyItem", Int("NestCid", nestCid));
        }

        /// <summary>采购平台公司的会员 (PU_Member.CID)</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public DataTable GetPUmemberInfo(string cid)
        {
            return VendorDb.Query("select * from PU_Member where CID = @CID order by RegisterTime", "PU_Member", Int("CID", cid));
        }

        /// <summary>执行询价单 (B2B_Inquiry / B2B_InquiryDetail) 的 SQL</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public string HandleB2BInfo(string sql)
        {
            return Run(sql);
        }

        /// <summary>执行采购会员 (PU_Member) 的 SQL</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public string HandlePUMemberInfo(string sql)
        {
            return Run(sql);
        }

        /// <summary>执行采购平台公司 (CompanyItem) 的 SQL</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public string Handle360Info(string sql)
        {
            return Run(sql);
        }

        /// <summary>询价单</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public DataTable GetCaiGouById(string id)
        {
            return VendorDb.Query("select * from B2B_Inquiry where ID = @ID", "B2B_Inquiry", VendorDb.Text("ID", id));
        }

        /// <summary>询价单的产品明细</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public DataTable GetProductById(string id)
        {
            return VendorDb.Query("select * from B2B_InquiryDetail where InquiryID = @InquiryID order by ID",
                "B2B_InquiryDetail", VendorDb.Text("InquiryID", id));
        }

        /// <summary>删除站内消息: 一条 (id) 或一批 (idList, 逗号分隔)</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public string DeleMsgForCms(string id, string idList)
        {
            List<int> ids = new List<int>();
            string list = string.IsNullOrEmpty(id) ? idList : id;
            foreach (string s in (list ?? "").Split(new char[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int n;
                if (int.TryParse(s.Trim(), out n))
                    ids.Add(n);
            }
            if (ids.Count == 0)
                return Failure;
            VendorDb.Scalar("delete from Message where ID = any(@ids)",
                new NpgsqlParameter("ids", NpgsqlDbType.Array | NpgsqlDbType.Integer) { Value = ids.ToArray() });
            return Success;
        }

        /// <summary>手机推送 (appName 是手机应用): 记在 PushLog 里</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public string PushSend(string cid, string message, string appName)
        {
            object id = VendorDb.Scalar("insert into PushLog (cid, message, appname) values (@cid, @message, @appname) returning ID",
                VendorDb.Text("cid", cid), VendorDb.Text("message", message), VendorDb.Text("appname", appName));
            return "{\"Result\":\"Succeed\",\"ID\":" + Convert.ToInt32(id) + "}";
        }

        /// <summary>记下网站发出的消息 (v_messagesend)</summary>
        [WebMethod]
        [SoapHeader("MySoapHeaderValue")]
        public string SendMsgForCms(string cid, string companyName, string message)
        {
            NpgsqlParameter companyId = Int("CompanyID", cid);
            if (companyId.Value == DBNull.Value)
                return Failure;
            VendorDb.Scalar("insert into Message (CompanyID, CompanyName, Content, SendType) values (@CompanyID, @CompanyName, @Content, 1)",
                companyId, VendorDb.Text("CompanyName", companyName), VendorDb.Text("Content", message));
            return Success;
        }

        static string Run(string sql)
        {
            try
            {
                VendorDb.Execute(sql);
                return Success;
            }
            catch (Exception)
            {
                return Failure;
            }
        }

        /// <summary>整数参数; 不是整数时为 null (比较不到任何行)</summary>
        static NpgsqlParameter Int(string name, string value)
        {
            int n;
            return new NpgsqlParameter(name, NpgsqlDbType.Integer) { Value = int.TryParse((value ?? "").Trim(), out n) ? (object)n : DBNull.Value };
        }
    }
}
