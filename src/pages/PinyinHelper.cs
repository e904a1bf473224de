/*
 * Converts text to pinyin. Each character that ChineseChar recognizes becomes the lowercased first
 * entry of its Pinyins list, padded with a space on each side. Every other character, spaces
 * included, is copied unchanged.
 */
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.International.Converters.PinYinConverter;

namespace nest.admin.pages
{
    /// <summary>
    /// 汉字转拼音: 全拼, 不带声调, 小写, 各字的拼音以空格分开; 多音字取第一个读音 (字典见 ChineseChar)
    /// </summary>
    public static class PinyinHelper
    {
        public static string GetPinyin(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if (ChineseChar.IsValidChar(c))
                {
                    sb.Append(' ').Append(new ChineseChar(c).Pinyins[0].ToLowerInvariant()).Append(' ');
                }
                else
                {
                    sb.Append(c);
                }
            }
            // Trim removes the outer pads. The regex then merges the doubled pads between adjacent
            // characters, and any original runs of spaces, into one space.
            return Regex.Replace(sb.ToString().Trim(), " {2,}", " ");
        }
    }
}
