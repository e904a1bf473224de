/*
 * Stand-in for the AjaxPro library (AjaxPro.2): written from the project's callers.
 *  - Utility.RegisterTypeForAjax / RegisterEnumForAjax write a script include into the page.
 *  - AjaxHandlerFactory (Web.config: ajaxpro/*.ashx) answers
 *      GET  /ajaxpro/<full type name>,<assembly>.ashx  a script object with one function per AjaxMethod
 *           (an enum type gives an object with its values);
 *      POST with header X-AjaxPro-Method and a JSON body of named arguments: invokes the method
 *           (static, or on a new instance) and answers {"value":...} or {"error":{...}}.
 *    Session state is given to a method whose attribute asks for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AjaxPro
{
    /// <summary>
    /// This stub has only None and ReadWrite. AjaxPro also has a Read value, which gives a method
    /// read-only session access.
    /// </summary>
    public enum HttpSessionStateRequirement
    {
        None,
        ReadWrite
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class AjaxMethodAttribute : Attribute
    {
        public AjaxMethodAttribute()
        {
        }

        public AjaxMethodAttribute(HttpSessionStateRequirement requireSessionState)
        {
            RequireSessionState = requireSessionState;
        }

        public HttpSessionStateRequirement RequireSessionState { get; private set; }
    }

    public static class Utility
    {
        public static void RegisterTypeForAjax(Type type)
        {
            RegisterTypeForAjax(type, HttpContext.Current.Handler as Page);
        }

        public static void RegisterTypeForAjax(Type type, Page page)
        {
            Include(type, page);
        }

        public static void RegisterEnumForAjax(Type type)
        {
            RegisterEnumForAjax(type, HttpContext.Current.Handler as Page);
        }

        public static void RegisterEnumForAjax(Type type, Page page)
        {
            Include(type, page);
        }

        internal static string ScriptUrl(Type type)
        {
            return VirtualPathUtility.ToAbsolute("~/ajaxpro/" + type.FullName + "," + type.Assembly.GetName().Name + ".ashx");
        }

        private static void Include(Type type, Page page)
        {
            if (page != null)
            {
                page.ClientScript.RegisterClientScriptInclude(typeof(Utility), type.FullName, ScriptUrl(type));
            }
        }
    }

    public class AjaxHandlerFactory : IHttpHandlerFactory
    {
        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            Type type = AjaxHandler.ResolveType(context.Request.FilePath);
            string methodName = context.Request.Headers["X-AjaxPro-Method"];
            HttpSessionStateRequirement need = HttpSessionStateRequirement.None;
            if (type != null && !string.IsNullOrEmpty(methodName))
            {
                MethodInfo method = AjaxHandler.FindMethod(type, methodName);
                if (method != null)
                {
                    need = AjaxHandler.Attribute(method).RequireSessionState;
                }
            }
            if (need == HttpSessionStateRequirement.ReadWrite)
            {
                return new AjaxSessionHandler(type);
            }
            return new AjaxHandler(type);
        }

        public void ReleaseHandler(IHttpHandler handler)
        {
        }
    }

    public class AjaxSessionHandler : AjaxHandler, IRequiresSessionState
    {
        public AjaxSessionHandler(Type type) : base(type)
        {
        }
    }

    public class AjaxHandler : IHttpHandler
    {
        /// <summary>
        /// The client here accepts only a callback after the named arguments. AjaxPro also takes a
        /// context argument after the callback and returns it as res.context, which this stub
        /// drops.
        /// </summary>
        private const string Core =
            "window.AjaxPro_invoke=window.AjaxPro_invoke||function(url,method,names,args){" +
            "var data={};for(var i=0;i<names.length;i++){data[names[i]]=args[i];}" +
            "var cb=args.length>names.length&&typeof args[names.length]=='function'?args[names.length]:null;" +
            "var x=new XMLHttpRequest();x.open('POST',url,cb!=null);" +
            "x.setRequestHeader('X-AjaxPro-Method',method);x.setRequestHeader('Content-Type','text/plain; charset=utf-8');" +
            "var done=function(){var r;try{r=JSON.parse(x.responseText);}catch(e){r={error:{Message:x.responseText}};}r.request=x;return r;};" +
            "if(cb){x.onreadystatechange=function(){if(x.readyState==4){cb(done());}};x.send(JSON.stringify(data));return x;}" +
            "x.send(JSON.stringify(data));return done();};\n" +
            "window.AjaxPro_ns=window.AjaxPro_ns||function(name){var o=window,p=name.split('.');" +
            "for(var i=0;i<p.length;i++){o=o[p[i]]=o[p[i]]||{};}return o;};\n";

        private readonly Type type;

        public AjaxHandler(Type type)
        {
            this.type = type;
        }

        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            if (type == null)
            {
                throw new HttpException(404, "类型不存在: " + context.Request.FilePath);
            }
            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            if (context.Request.HttpMethod == "GET")
            {
                context.Response.ContentType = "application/x-javascript";
                context.Response.Write(Script(context.Request.FilePath));
                return;
            }
            context.Response.ContentType = "application/json";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(Invoke(context));
        }

        private string Script(string url)
        {
            StringBuilder sb = new StringBuilder(Core);
            string obj = "AjaxPro_ns(" + JsonConvert.ToString(type.FullName) + ")";
            if (type.IsEnum)
            {
                foreach (string name in Enum.GetNames(type))
                {
                    sb.Append(obj + "[" + JsonConvert.ToString(name) + "]=" + Convert.ToInt64(Enum.Parse(type, name)) + ";\n");
                }
                return sb.ToString();
            }
            foreach (MethodInfo m in AjaxMethods(type).GroupBy(x => x.Name).Select(g => g.First()))
            {
                string[] names = m.GetParameters().Select(p => JsonConvert.ToString(p.Name)).ToArray();
                sb.Append(obj + "[" + JsonConvert.ToString(m.Name) + "]=function(){return AjaxPro_invoke(" +
                    JsonConvert.ToString(url) + "," + JsonConvert.ToString(m.Name) + ",[" + string.Join(",", names) + "],arguments);};\n");
            }
            return sb.ToString();
        }

        private string Invoke(HttpContext context)
        {
            try
            {
                string methodName = context.Request.Headers["X-AjaxPro-Method"];
                MethodInfo method = methodName == null ? null : FindMethod(type, methodName);
                if (method == null)
                {
                    throw new MissingMethodException(type.FullName, methodName);
                }
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8, true, 1024, true))
                {
                    body = reader.ReadToEnd();
                }
                JObject args = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                ParameterInfo[] ps = method.GetParameters();
                object[] values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    JToken token = args[ps[i].Name];
                    values[i] = token == null || token.Type == JTokenType.Null
                        ? (ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null)
                        : token.ToObject(ps[i].ParameterType);
                }
                object target = method.IsStatic ? null : Activator.CreateInstance(type);
                object result = method.Invoke(target, values);
                return JsonConvert.SerializeObject(new { value = result });
            }
            catch (Exception ex)
            {
                while (ex is TargetInvocationException && ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                return JsonConvert.SerializeObject(new { error = new { Message = ex.Message, Type = ex.GetType().FullName } });
            }
        }

        internal static IEnumerable<MethodInfo> AjaxMethods(Type type)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => Attribute(m) != null);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            return AjaxMethods(type).FirstOrDefault(m => m.Name == name);
        }

        internal static AjaxMethodAttribute Attribute(MethodInfo m)
        {
            return (AjaxMethodAttribute)System.Attribute.GetCustomAttribute(m, typeof(AjaxMethodAttribute));
        }

        internal static Type ResolveType(string filePath)
        {
            string name = VirtualPathUtility.GetFileName(filePath);
            if (name.EndsWith(".ashx", StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(0, name.Length - 5);
            }
            int comma = name.LastIndexOf(',');
            if (comma < 0)
            {
                return null;
            }
            string typeName = name.Substring(0, comma);
            string asmName = name.Substring(comma + 1);
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.GetName().Name == asmName)
                {
                    return asm.GetType(typeName);
                }
            }
            return Type.GetType(typeName + ", " + asmName);
        }
    }
}
