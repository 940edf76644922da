/*
 * Adds two string helpers: one swaps spaces and a few symbols for word-like text, the other
 * URL-encodes through HttpUtility.
 */
using System.Web;

namespace Iris.Pdf.Utilities
{
    public static class StringExtensions
    {
        public static string ReplaceWhiteSpace(this string str, char ch)
        {
            // For example, with '-', "C# code" becomes "C-Sharp-code"; "&" becomes "and", "++"
            // becomes "PlusPlus", and apostrophes are dropped.
            return str.Replace(' ', ch)
                .Replace("#", ch + "Sharp")
                .Replace("&", "and")
                .Replace("++", "PlusPlus")
                .Replace("'", string.Empty);
        }

        public static string EncodeUrl(this string str)
        {
            return HttpUtility.UrlEncode(str);
        }
    }
}
