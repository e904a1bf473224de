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
