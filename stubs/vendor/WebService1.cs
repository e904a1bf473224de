// 替身: 厂商的图片/附件存储 WebService (WebService1.asmx, Comm/NestUp 通过 WebServiceHelper 调用),
// 以及询盘附件的图片服务 (img/WebService1.asmx, ashx/CrossOriginUploadFile 调用)。
// UploadFiles 把文件存到本站点的 UploadFiles/<目录>/<用户名>/<文件名> (图片服务: img/<目录各级>/<文件名>),
// 答文件的网址 (由本站点作静态文件提供)。
using System;
using System.IO;
using System.Web;
using System.Web.Services;

namespace vendor
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class WebService1 : WebService
    {
        /// <summary>保存上传的文件, 答它的网址</summary>
        [WebMethod]
        public string UploadFiles(byte[] data, string fileName, string folder, string userName)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentException("data");
            return Save("UploadFiles/" + Part(folder) + "/" + Part(userName) + "/" + Part(fileName), data);
        }

        /// <summary>保存文件, 答它的网址</summary>
        internal static string Save(string relative, byte[] data)
        {
            string path = HttpContext.Current.Server.MapPath("~/" + relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            Uri request = HttpContext.Current.Request.Url;
            return request.GetLeftPart(UriPartial.Authority) + VirtualPathUtility.ToAbsolute("~/" + relative);
        }

        /// <summary>路径中的一节: 只取名字部分, 不能为空</summary>
        internal static string Part(string value)
        {
            string name = Path.GetFileName((value ?? "").Replace('\\', '/').Trim('/'));
            if (name.Length == 0 || name == "." || name == "..")
                throw new ArgumentException("路径名不合法: " + value);
            return name;
        }
    }

    [WebService(Namespace = "http://tempuri.org/", Name = "WebService1")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class ImgWebService1 : WebService
    {
        /// <summary>保存询盘附件 (folder 如 /UploadFiles/inquiry/20260101/), 答它的网址</summary>
        [WebMethod]
        public string UploadFiles(byte[] data, string fileName, string folder)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentException("data");
            string relative = "img";
            foreach (string segment in (folder ?? "").Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
                relative += "/" + WebService1.Part(segment);
            return WebService1.Save(relative + "/" + WebService1.Part(fileName), data);
        }
    }
}
