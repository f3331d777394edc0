/*
 * Turns request values into SQL literal text. Quote doubles single quotes for use inside '...'.
 * Number passes through blank text or a comma list of signed decimals and throws ArgumentException
 * for anything else, so "3, -1.5" passes and "3;1" throws.
 */
using System;
using System.Text.RegularExpressions;

namespace SyriBex.Request
{
    internal static partial class SqlText
    {
        private static readonly Regex NumberList = new Regex(@"^\s*-?\d+(\.\d+)?(\s*,\s*-?\d+(\.\d+)?)*\s*$");

        public static string Quote(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        public static string Number(object value)
        {
            string text = value == null ? "" : value.ToString();
            if (text.Trim() == "" || NumberList.IsMatch(text))
            {
                return text;
            }
            throw new ArgumentException("非法数值参数");
        }
    }
}
