/*
 * Stand-in for Microsoft.JScript.GlobalObject (the .NET Framework's JScript runtime, which Mono does not
 * ship): unescape, the JavaScript function that turns %XX and %uXXXX back into characters.
 */
using System;
using System.Text.RegularExpressions;

namespace Microsoft.JScript
{
    public static class GlobalObject
    {
        public static string unescape(string value)
        {
            return Regex.Replace(value, "%u([0-9A-Fa-f]{4})|%([0-9A-Fa-f]{2})",
                m => ((char)Convert.ToInt32(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value, 16)).ToString());
        }
    }
}
