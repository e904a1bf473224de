// 替身: 厂商的图片服务 (PicApi): 网站资质图片列表 ashx/GetSiteCertiData.ashx 与图片类型 ashx/GetPicType.ashx,
// 数据在同一库的 SiteCertiPic / PicType 表 (picapi.sql); 图片文件在 pic/ 下 (PicUrl)。
// 回答 {表名:[{列:"值",...}]}; 值中的 , 与 : 写成全角 (调用方按 , 与 : 切分后再换回)。出错回答 Err。
using System;
using System.Data;
using System.Text;
using System.Web;
using Npgsql;

namespace vendor
{
    public class GetSiteCertiData : IHttpHandler
    {
        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest r = context.Request;
            if (r.Form["method"] != "getlist")
            {
                context.Response.Write("Err: method");
                return;
            }
            string sql = "select t.pictypename as CertifiTypeName, p.PicTitle, p.PicPath, p.IsCheck, p.Checker, " +
                "to_char(p.CheckDate, 'YYYY-MM-DD HH24:MI:SS') as CheckDate from SiteCertiPic p left join PicType t on t.ID = p.PicType " +
                "where p.cid = @cid and (@ischeck = '' or p.IsCheck::text = @ischeck) and (@type = '' or p.PicType::text = @type) order by p.ID";
            DataTable dt = VendorDb.Query(sql, "certi",
                new NpgsqlParameter("cid", r.Form["cid"] ?? ""),
                new NpgsqlParameter("ischeck", r.Form["ischeck"] ?? ""),
                new NpgsqlParameter("type", r.Form["type"] ?? ""));
            context.Response.Write(PicJson.Write(dt));
        }
    }

    public class GetPicType : IHttpHandler
    {
        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            if (context.Request.Form["method"] != "getpictype")
            {
                context.Response.Write("Err: method");
                return;
            }
            context.Response.Write(PicJson.Write(VendorDb.Query("select ID as pictypeid, pictypename from PicType order by ID", "pictype")));
        }
    }

    static class PicJson
    {
        public static string Write(DataTable dt)
        {
            StringBuilder sb = new StringBuilder("{" + dt.TableName + ":[");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                sb.Append(i == 0 ? "{" : ",{");
                for (int c = 0; c < dt.Columns.Count; c++)
                {
                    string value = Convert.ToString(dt.Rows[i][c]).Replace(",", "，").Replace(":", "：").Replace("\"", "“").Replace("}", "｝");
                    sb.Append((c == 0 ? "" : ",") + dt.Columns[c].ColumnName + ":\"" + value + "\"");
                }
                sb.Append("}");
            }
            return sb.Append("]}").ToString();
        }
    }
}
