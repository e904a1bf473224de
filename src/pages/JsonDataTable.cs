/*
 * Converts DataTable rows to JSON-like text in four layouts and parses a flat array back into a
 * DataTable. Each writer returns "" for a null or empty table and reads every cell through
 * ToString. It swaps ASCII commas and colons for their full-width forms, turns CRLF into two
 * spaces and escapes the result with JavaScriptStringEncode. JsonToDataTable splits on those ASCII
 * characters and turns the full-width forms back. The layouts differ in their wrapping: a
 * data/column/rownum form, a quoted-key array, unquoted keys with no brackets, and a total/rows
 * object.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;

namespace nest.admin.pages
{
    /// <summary>
    /// DataTable转Json字符串
    /// </summary>
    public class JsonDataTable
    {
        /// <summary>
        /// Emits three parts without outer braces. For columns A, B and one row (1, "x,y"), the
        /// output is data:[[{value:"1"},{value:"x，y"}]],column:[{value:"A"},{value:"B"}],rownum:1.
        /// </summary>
        public static string getData(DataTable tb)
        {
            if (tb == null || tb.Rows.Count == 0)
                return "";
            // 格式化json字符串
            StringBuilder JsonString = new StringBuilder();
            JsonString.Append("data:[");

            // 取出表中所有列
            Hashtable colms = new Hashtable();
            for (int i = 0; i < tb.Columns.Count; i++)
            {
                colms.Add(i, tb.Columns[i].ColumnName.Trim());
            }

            for (int i = 0; i < tb.Rows.Count; i++)
            {
                JsonString.Append("[");

                for (int j = 0; j < tb.Columns.Count; j++)
                {
                    if (j < tb.Columns.Count - 1)
                    {
                        JsonString.Append("{value:\"" +
                            System.Web.HttpUtility.JavaScriptStringEncode(tb.Rows[i][j].ToString().Replace(",", "，")
                            .Replace(":", "：").Replace("\r\n", "  ")) + "\"},");
                    }
                    else if (j == tb.Columns.Count - 1)
                    {
                        JsonString.Append("{value:\"" +
                            System.Web.HttpUtility.JavaScriptStringEncode(tb.Rows[i][j].ToString().Replace(",", "，")
                            .Replace(":", "：").Replace("\r\n", "  ")) + "\"}");
                    }
                }
                if (i < tb.Rows.Count - 1)
                {
                    JsonString.Append("],");
                }
                else
                {
                    JsonString.Append("]");
                }
            }
            JsonString.Append("]");

            JsonString.Append(",column:[");
            for (int j = 0; j < tb.Columns.Count; j++)
            {
                if (j < tb.Columns.Count - 1)
                {
                    // Column names are written as they are, without the escaping applied to cell
                    // values.
                    JsonString.Append("{value:\"" + tb.Columns[j].ToString() + "\"},");
                }
                else if (j == tb.Columns.Count - 1)
                {
                    JsonString.Append("{value:\"" + tb.Columns[j].ToString() + "\"}");
                }
            }
            JsonString.Append("]");
            JsonString.Append(",rownum:");
            JsonString.Append(tb.Rows.Count.ToString());
            return JsonString.ToString();
        }

        /// <summary>
        /// DataTable转Json字符串
        /// </summary>
        /// <param name="tb">指定DateTable，如果为空或没有行则返回“”</param>
        /// <returns>返回转换后的json字符串</returns>
        public static string DataTableToJson(DataTable tb)
        {
            // Produces an array of objects with quoted keys. For example, columns A and B with row
            // (1, "x,y") give [{"A":"1","B":"x，y"}]. Column names are trimmed but not escaped.
            if (tb == null || tb.Rows.Count == 0)
                return "";

            // 格式化json字符串
            StringBuilder JsonString = new StringBuilder();
            JsonString.Append("[");

            // 取出表中所有列
            Hashtable colms = new Hashtable();
            for (int i = 0; i < tb.Columns.Count; i++)
            {
                colms.Add(i, tb.Columns[i].ColumnName.Trim());
            }

            for (int i = 0; i < tb.Rows.Count; i++)
            {
                if (i != 0)
                    JsonString.Append(",");

                JsonString.Append("{");
                for (int j = 0; j < tb.Columns.Count; j++)
                {
                    if (j < tb.Columns.Count - 1)
                    {
                        JsonString.Append("\"" + colms[j].ToString() + "\":\"" +
                            System.Web.HttpUtility.JavaScriptStringEncode(tb.Rows[i][j].ToString().Replace(",", "，")
                            .Replace(":", "：").Replace("\r\n", "  ")) + "\",");
                    }
                    else
                        JsonString.Append("\"" + colms[j].ToString() + "\":\"" +
                            System.Web.HttpUtility.JavaScriptStringEncode(tb.Rows[i][j].ToString().Replace(",", "，")
                            .Replace(":", "：").Replace("\r\n", "  ")) + "\"");
                }
                JsonString.Append("}");
            }
            JsonString.Append("]");
            return JsonString.ToString();
        }

        /// <summary>
        /// Writes the objects separated by commas with unquoted keys and no enclosing brackets, for
        /// example {A:"1",B:"x，y"},{A:"2",B:"z"}.
        /// </summary>
        public static string DataTableToJsonTwo(DataTable tb)
        {
            if (tb == null || tb.Rows.Count == 0)
                return "";

            // 格式化json字符串
            StringBuilder JsonString = new StringBuilder();

            // 取出表中所有列
            Hashtable colms = new Hashtable();
            for (int i = 0; i < tb.Columns.Count; i++)
            {
                colms.Add(i, tb.Columns[i].ColumnName.Trim());
            }

            for (int i = 0; i < tb.Rows.Count; i++)
            {
                if (i != 0)
                    JsonString.Append(",");

                JsonString.Append("{");
                for (int j = 0; j < tb.Columns.Count; j++)
                {
                    if (j < tb.Columns.Count - 1)
                    {
                        JsonString.Append(colms[j].ToString() + ":\"" +
                            System.Web.HttpUtility.JavaScriptStringEncode(tb.Rows[i][j].ToString().Replace(",", "，")
                            .Replace(":", "：").Replace("\r\n", "  ")) + "\",");
                    }
                    else
                        JsonString.Append(colms[j].ToString() + ":\"" +
                            System.Web.HttpUtility.JavaScriptStringEncode(tb.Rows[i][j].ToString().Replace(",", "，")
                            .Replace(":", "：").Replace("\r\n", "  ")) + "\"");
                }
                JsonString.Append("}");
            }
            return JsonString.ToString();
        }

        public static string DataTableToJsonThree(DataTable tb,int rCount)
        {
            if (tb == null || tb.Rows.Count == 0)
                return "";

            // 格式化json字符串
            StringBuilder JsonString = new StringBuilder();
            JsonString.Append("{");
            // rCount is written as given, independent of the rows that follow. For example, rCount
            // 120 with 10 rows gives "total":120 and ten objects, while an empty table still
            // returns "" rather than a zero total.
            JsonString.Append("\"total\":" + rCount +",");
            JsonString.Append("\"rows\":");
            JsonString.Append("[");

            // 取出表中所有列
            Hashtable colms = new Hashtable();
            for (int i = 0; i < tb.Columns.Count; i++)
            {
                colms.Add(i, tb.Columns[i].ColumnName.Trim());
            }

            for (int i = 0; i < tb.Rows.Count; i++)
            {
                if (i != 0)
                    JsonString.Append(",");

                JsonString.Append("{");
                for (int j = 0; j < tb.Columns.Count; j++)
                {
                    if (j < tb.Columns.Count - 1)
                    {
                        JsonString.Append("\"" + colms[j].ToString() + "\":\"" +
                            System.Web.HttpUtility.JavaScriptStringEncode(tb.Rows[i][j].ToString().Replace(",", "，")
                            .Replace(":", "：").Replace("\r\n", "  ")) + "\",");
                    }
                    else
                        JsonString.Append("\"" + colms[j].ToString() + "\":\"" +
                            System.Web.HttpUtility.JavaScriptStringEncode(tb.Rows[i][j].ToString().Replace(",", "，")
                            .Replace(":", "：").Replace("\r\n", "  ")) + "\"");
                }
                JsonString.Append("}");
            }
            JsonString.Append("]}");
            return JsonString.ToString();
        }
        /// <summary>
        /// Expects one flat array of objects with quoted keys. The first object fixes the column
        /// names and order, and every later object is filled by position, so each must list the
        /// same keys in the same order. Returns null when no {…} is found.
        /// </summary>
        public static DataTable JsonToDataTable(string strJson)
        {
            //取出表名
            Regex rg = new Regex(@"(?<={)[^:]+(?=:\[)", RegexOptions.IgnoreCase);
            // The table name is the text between '{' and ':['. For example, {users:[…]} gives
            // "users", while a quoted name keeps its quotes.
            string strName = rg.Match(strJson).Value;
            DataTable tb = null;
            //去除表名
            if (strJson.Contains("["))
            {
                // Keeps only the text between the first '[' and the next ']', so a ']' inside a
                // value cuts the data short.
                strJson = strJson.Substring(strJson.IndexOf("[") + 1);
                strJson = strJson.Substring(0, strJson.IndexOf("]"));
            }

            //获取数据
            rg = new Regex(@"(?<={)[^}]+(?=})");
            MatchCollection mc = rg.Matches(strJson);
            for (int i = 0; i < mc.Count; i++)
            {
                string strRow = mc[i].Value;
                // Cells are split on ," so an unquoted key would stay joined to the previous cell.
                string[] strRows = strRow.Split(new string[] { ",\"" }, StringSplitOptions.None);

                //创建表
                if (tb == null)
                {
                    tb = new DataTable();
                    tb.TableName = strName;
                    foreach (string str in strRows)
                    {
                        DataColumn dc = new DataColumn();
                        string[] strCell = str.Trim(' ').Split(':');
                        dc.ColumnName = strCell[0].ToString().Replace("\"", "");
                        tb.Columns.Add(dc);
                    }
                    tb.AcceptChanges();
                }

                //增加内容
                DataRow dr = tb.NewRow();
                for (int r = 0; r < strRows.Length; r++)
                {
                    // The key prefix is everything up to and including the first colon. It is
                    // removed, full-width commas and colons are turned back, and quotes are
                    // stripped. For example, "name":"Li" becomes Li.
                    string strKey = Regex.Match(strRows[r], @"(.*?(?=\:)){1}\:").ToString();
                    dr[r] = strRows[r].Replace(strKey, "").Replace("，", ",").Replace("：", ":").Replace("\"", "");

                }
                tb.Rows.Add(dr);
                tb.AcceptChanges();
            }

            return tb;
        }

    }

    /// <summary>
    /// Plain property bag pairing message and code arrays with a ResultPro; no code here fills or
    /// checks them.
    /// </summary>
    public class PubProResult
    {
      private string[] _message;
        public string[] message
        {
            get { return _message; }
            set { _message = value; }
        }
        private ResultPro _result;
        public ResultPro result
        {
            get { return _result; }
            set { _result = value; }
        }
        private string[] _code;
        public string[] code
        {
            get { return _code; }
            set { _code = value; }
        }
    }

    public class ResultPro
    {
        private int _total;
        /// <summary>
        /// 记录总数
        /// </summary>
        public int total
        {
            get { return _total; }
            set { _total = value; }
        }
        private string[] _toReturn;
        /// <summary>
        /// 结果集
        /// </summary>
        public string[] toReturn
        {
            get { return _toReturn; }
            set { _toReturn = value; }
        }

        private bool _success;
        /// <summary>
        /// 成功状态
        /// </summary>
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
    }

}
