using System.IO;
using System.Text;

namespace nest.admin.pages
{
    /// <summary>
    /// 静态页面生成
    /// </summary>
    public partial class CGenerate
    {
        public static string ReadFromFile(string file)
        {
            return File.ReadAllText(file, Encoding.UTF8);
        }

        /// <summary>
        /// 截取字符串的前 length 个字符
        /// </summary>
        public static string getStrLength(string str, int length)
        {
            return str.Length > length ? str.Substring(0, length) : str;
        }

        public static void WriteToFile(string content, string file)
        {
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(file, content, Encoding.UTF8);
        }
    }
}
