// 替身: 厂商平台的 SOAP 服务 Service1.asmx (网站登记 CompanyItem、关键词 Guest、联系地址 Company_other、
// 站内消息视图、序列号 Serial 的查询与修改)。
// Serial 是厂商的授权 (序列号) 服务器: 这个替身对 Serial 永远答 "没有这一行" (空表, 只有列),
// 不管表里存了什么。调用方传来的服务密钥 (key) 不检查。
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web.Services;

namespace vendor
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class Service1 : WebService
    {
        static readonly Regex Identifier = new Regex(@"^\w+$");
        static readonly Regex FieldList = new Regex(@"^\s*(\*|\w+(\s*,\s*\w+)*)\s*$");

        /// <summary>
        /// 分页查询: 从 table 取 fields, 条件 where (以 "where" 开头), 按 orderField 排序
        /// (orderType "1" 降序, "0" 升序), 每页 pageSize 行, 取第 pageIndex 页 (从 1 起)。
        /// </summary>
        [WebMethod]
        public DataSet AllSeach_Data(string table, string fields, int pageSize, int pageIndex, string where, string orderField, string orderType, string key)
        {
            if (table == null || !Identifier.IsMatch(table))
                throw new ArgumentException("table");
            if (fields == null || !FieldList.IsMatch(fields))
                throw new ArgumentException("fields");
            if (orderField == null || !Identifier.IsMatch(orderField))
                throw new ArgumentException("orderField");
            string condition = (where ?? "").Trim();
            if (condition.Length > 0 && !condition.StartsWith("where", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("where");
            if (pageSize < 1) pageSize = 1;
            if (pageIndex < 1) pageIndex = 1;

            string sql;
            if (string.Equals(table, "Serial", StringComparison.OrdinalIgnoreCase))
            {
                // 授权服务器: 永远没有登记的序列号
                sql = "select " + fields + " from Serial limit 0";
            }
            else
            {
                sql = "select " + fields + " from " + table + " " + VendorDb.ToPostgres(condition)
                    + " order by " + orderField + (orderType == "1" ? " desc" : " asc")
                    + " limit " + pageSize + " offset " + ((long)(pageIndex - 1) * pageSize);
            }
            DataSet ds = new DataSet("NewDataSet");
            ds.Tables.Add(VendorDb.Query(sql, table));
            return ds;
        }

        /// <summary>执行一条 SQL (SQL Server 写法), 返回影响行数</summary>
        [WebMethod]
        public int QueryCs_sql(string sql, string key)
        {
            return VendorDb.Execute(sql);
        }

        /// <summary>登记一个网站 (CompanyItem, State 0 = 等待厂商审核), 返回新的 ID</summary>
        [WebMethod]
        public int InsertCompanyItem(string CompanyName, string Url, string Title, string Info, string keyname1, string keyname2, string keyname3, string Xuleihao)
        {
            object id = VendorDb.Scalar(
                "insert into CompanyItem (CompanyName, Url, Title, Info, keyname1, keyname2, keyname3, Xuleihao, State) " +
                "values (@CompanyName, @Url, @Title, @Info, @keyname1, @keyname2, @keyname3, @Xuleihao, 0) returning ID",
                VendorDb.Text("CompanyName", CompanyName), VendorDb.Text("Url", Url), VendorDb.Text("Title", Title), VendorDb.Text("Info", Info),
                VendorDb.Text("keyname1", keyname1), VendorDb.Text("keyname2", keyname2), VendorDb.Text("keyname3", keyname3), VendorDb.Text("Xuleihao", Xuleihao));
            return Convert.ToInt32(id);
        }
    }
}
