/*
 * Calls SOAP web service methods known only by URL. Proxy downloads url?WSDL, generates client
 * proxy code with ServiceDescriptionImporter, compiles it in memory and caches the assembly with
 * the WSDL's first service name. InvokeWebService then loads the proxy type by name, points it at
 * url and invokes the method by reflection. The cache key is the url string as passed, so
 * differently written URLs compile separate proxies.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using Microsoft.CSharp;

namespace nest.admin.Comm
{
    /// <summary>
    /// 动态调用 WebService: 读取 url?WSDL 生成 SOAP 客户端代理类并编译 (按 url 缓存), 再调用其方法
    /// </summary>
    public class WebServiceHelper
    {
        private static readonly Dictionary<string, KeyValuePair<Assembly, string>> proxies = new Dictionary<string, KeyValuePair<Assembly, string>>();

        /// <summary>
        /// 调用 url 上的 WebService 的方法 (类名取 WSDL 中的第一个服务)
        /// </summary>
        public static object InvokeWebService(string url, string methodName, object[] args)
        {
            return InvokeWebService(url, null, methodName, args);
        }

        /// <summary>
        /// 调用 url 上名为 className 的 WebService 的方法
        /// </summary>
        public static object InvokeWebService(string url, string className, string methodName, object[] args)
        {
            KeyValuePair<Assembly, string> proxy = Proxy(url);
            // The type name is this namespace plus ".Proxy." plus the class, looked up ignoring
            // case, and an unknown class throws TypeLoadException. For example, a first service
            // named UserService gives nest.admin.Comm.Proxy.UserService.
            Type type = proxy.Key.GetType(typeof(WebServiceHelper).Namespace + ".Proxy." + (string.IsNullOrEmpty(className) ? proxy.Value : className), true, true);
            SoapHttpClientProtocol client = (SoapHttpClientProtocol)Activator.CreateInstance(type);
            // The call goes to url itself, not to any address inside the WSDL.
            client.Url = url;
            try
            {
                // The method is looked up by name only, so an overloaded name throws
                // AmbiguousMatchException.
                return type.GetMethod(methodName).Invoke(client, args);
            }
            catch (TargetInvocationException ex)
            {
                // Reflection wraps the service's exception; unwrapping lets callers catch
                // SoapException and similar exceptions directly.
                throw ex.InnerException ?? ex;
            }
            finally
            {
                client.Dispose();
            }
        }

        /// <summary>
        /// url 的代理程序集与服务名
        /// </summary>
        private static KeyValuePair<Assembly, string> Proxy(string url)
        {
            // The lock guards only the lookup and the store, so concurrent first calls for one url
            // may each compile a proxy; the last one stored is kept.
            lock (proxies)
            {
                KeyValuePair<Assembly, string> cached;
                if (proxies.TryGetValue(url, out cached))
                {
                    return cached;
                }
            }
            ServiceDescription description;
            using (WebClient web = new WebClient())
            using (Stream stream = web.OpenRead(url + "?WSDL"))
            {
                description = ServiceDescription.Read(stream);
            }

            ServiceDescriptionImporter importer = new ServiceDescriptionImporter();
            importer.ProtocolName = "Soap";
            importer.Style = ServiceDescriptionImportStyle.Client;
            importer.AddServiceDescription(description, null, null);
            CodeNamespace ns = new CodeNamespace(typeof(WebServiceHelper).Namespace + ".Proxy");
            CodeCompileUnit unit = new CodeCompileUnit();
            unit.Namespaces.Add(ns);
            ServiceDescriptionImportWarnings warnings = importer.Import(ns, unit);
            // A WSDL with nothing the importer can turn into a client class stops here instead of
            // compiling an empty namespace.
            if ((warnings & ServiceDescriptionImportWarnings.NoCodeGenerated) != 0)
            {
                throw new InvalidOperationException("WSDL 没有可生成的代理: " + url);
            }

            // The assemblies the generated SOAP client code is compiled against.
            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Xml.dll", "System.Web.Services.dll", "System.Data.dll" });
            parameters.GenerateExecutable = false;
            parameters.GenerateInMemory = true;
            CompilerResults results;
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                results = provider.CompileAssemblyFromDom(parameters, unit);
            }
            if (results.Errors.HasErrors)
            {
                throw new InvalidOperationException("代理编译失败: " + results.Errors[0].ErrorText);
            }
            // The first service's name becomes the class used when no className is given.
            KeyValuePair<Assembly, string> proxy = new KeyValuePair<Assembly, string>(results.CompiledAssembly, description.Services[0].Name);
            lock (proxies)
            {
                proxies[url] = proxy;
            }
            return proxy;
        }
    }
}
