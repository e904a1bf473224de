/*
 * Stand-in for JavaScriptConvert, the name of Json.NET's converter in its early versions (later
 * JsonConvert): hands on to JsonConvert of the NuGet package Newtonsoft.Json.
 */
using System;

namespace Newtonsoft.Json
{
    public static class JavaScriptConvert
    {
        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static object DeserializeObject(string value, Type type)
        {
            return JsonConvert.DeserializeObject(value, type);
        }
    }
}
