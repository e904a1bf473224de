/*
 * Stand-in for Zucao.PurchaseData.Tools.JsonHelper (the vendor's JSON helper), on Newtonsoft.Json.
 * A table travels as {"<table name>":[{"column":"value",...},...]}.
 */
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zucao.PurchaseData.Tools
{
    public static class JsonHelper
    {
        public static string DateTableToJson(DataTable dt)
        {
            JObject json = new JObject();
            json[string.IsNullOrEmpty(dt.TableName) ? "Table" : dt.TableName] = JArray.FromObject(dt);
            return json.ToString(Formatting.None);
        }

        public static DataTable JsonToDataTable(string json)
        {
            JProperty first = JObject.Parse(json).Properties().First();
            DataTable dt = first.Value.ToObject<DataTable>() ?? new DataTable();
            dt.TableName = first.Name;
            return dt;
        }
    }
}
