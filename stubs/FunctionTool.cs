/*
 * Stand-in for the FunctionTool library (FunctionTool.ToolHelper): written from the project's callers.
 *  - ExistMGKeyWord(text, ref word): whether the text contains a sensitive word (敏感词); the first
 *    word found is given back in word. The word list is the plain text file mgkeywords.txt beside
 *    this assembly (one word a line, UTF-8), copied there by the build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FunctionTool
{
    public class ToolHelper
    {
        private static string[] words;
        private static readonly object sync = new object();

        public bool ExistMGKeyWord(string text, ref string word)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            foreach (string w in Words)
            {
                if (text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    word = w;
                    return true;
                }
            }
            return false;
        }

        private static string[] Words
        {
            get
            {
                lock (sync)
                {
                    if (words == null)
                    {
                        string dir = Path.GetDirectoryName(new Uri(typeof(ToolHelper).Assembly.CodeBase).LocalPath);
                        List<string> list = new List<string>();
                        foreach (string line in File.ReadAllLines(Path.Combine(dir, "mgkeywords.txt"), Encoding.UTF8))
                        {
                            if (line.Trim().Length > 0)
                            {
                                list.Add(line.Trim());
                            }
                        }
                        words = list.ToArray();
                    }
                    return words;
                }
            }
        }
    }
}
