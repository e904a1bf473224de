using System;					//Console
using System.IO;				//File
using System.Text;				//XXXEncoding
using System.Collections;		//Hashtable

using System.Data.SqlClient;
using System.Timers;			//Timer

using System.Net.Sockets;
using System.Security.Cryptography;
namespace nest.admin.Class

{
    /// <summary>
    /// 常用的工具类
    /// </summary>
    public class ToolClass
    {
        public static void WriteLogs4Bug(string logStr)
        {
            new nest.admin.pages.BasePage().WriteLogs(logStr);
        }
    }
}
