/*
 * Stand-in for FunctionTool (the vendor's tool library): ToolHelper.ExistMGKeyWord, the sensitive-word check
 * that SetProContents.ashx (flag=CheckMGKeyWords) calls. The word list is the plainest one, in this file.
 */
using System.Collections.Generic;

namespace FunctionTool
{
    public class ToolHelper
    {
        private static readonly string[] Words = { "赌博", "色情", "毒品", "枪支" };

        /// <summary>content 中有敏感词时为 true, words 为找到的词 (逗号分开)</summary>
        public bool ExistMGKeyWord(string content, out string words)
        {
            List<string> found = new List<string>();
            foreach (string word in Words)
            {
                if (content != null && content.Contains(word))
                {
                    found.Add(word);
                }
            }
            words = string.Join(",", found);
            return found.Count > 0;
        }
    }
}
