/*
 * Answers plain-text requests chosen by the flag request value. "checkapp" writes "true" when
 * /uploads/ holds android.apk or ios.ipa, creating the folder if missing. "CheckMGKeyWords" writes
 * a status/info JSON from ToolHelper.ExistMGKeyWord. Any other flag gets "false".
 */
using System;
using System.Web;
using FunctionTool;
using System.IO;

namespace nest.admin.pages.ashx
{
    public class CheckApp : IHttpHandler
    {
        private FunctionTool.ToolHelper helper = new ToolHelper();

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // A request without flag throws here at ToString. The match below is case-sensitive,
            // so "CheckApp" falls through to "false".
            string flag = HttpContext.Current.Request["flag"].ToString();
            switch (flag)
            {
                case "checkapp":
                    {
                        string folderPath = "/uploads/";
                        string sFolderPath = context.Server.MapPath(folderPath);
                        if (!Directory.Exists(sFolderPath))
                            Directory.CreateDirectory(sFolderPath);
                        bool haveFile = false;
                        // Either package alone is enough to report true.
                        if (File.Exists(sFolderPath + "android.apk"))
                        {
                            haveFile = true;
                        }
                        if (File.Exists(sFolderPath + "ios.ipa"))
                        {
                            haveFile = true;
                        }
                        context.Response.Write(haveFile.ToString().ToLower());
                        return;
                    }
                case "CheckMGKeyWords":
                    {
                        //检查是否包含敏感词
                        context.Response.Write(CheckMGKeyWords(context));
                        return;
                    }
            }
            context.Response.Write("false");
        }

        /// <summary>
        /// 检查是否包含敏感词
        /// </summary>
        public string CheckMGKeyWords(HttpContext context)
        {
            // The doubled braces are literal braces in string.Format. A hit on "x" gives
            // {"status":"error","info":"x"}, and the word is inserted without JSON escaping.
            string format = "{{\"status\":\"{0}\",\"info\":\"{1}\"}}";
            string content = context.Request["content"];
            string word = "";
            // The word reported by ExistMGKeyWord comes back through the ref argument.
            if (helper.ExistMGKeyWord(content, ref word))
            {
                return string.Format(format, "error", word);
            }
            return string.Format(format, "ok", "");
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
