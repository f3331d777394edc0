/*
 * Checks or escapes request values before they are concatenated into SQL text: Number and InList
 * accept a value only if its string form matches a fixed pattern and throw ArgumentException
 * otherwise, while Text doubles single quotes.
 */
using System;
using System.Text.RegularExpressions;

namespace SyriBex.Request
{
    /// <summary>
    /// 拼接SQL时对参数值的校验与转义
    /// </summary>
    internal static partial class SqlValue
    {
        /// <summary>
        /// Accepts an optional minus sign, digits and an optional fraction, with whitespace on
        /// either side; e.g. " -12.5 " passes, while "1e3" and ".5" do not.
        /// </summary>
        private static readonly Regex NumberPattern = new Regex(@"^\s*-?[0-9]+(\.[0-9]+)?\s*$");
        /// <summary>
        /// Items are numbers as above or single-quoted strings with no inner quote, separated by
        /// commas; e.g. 1, 'a',2 passes, while an empty string does not.
        /// </summary>
        private static readonly Regex ListPattern = new Regex(@"^\s*(-?[0-9]+(\.[0-9]+)?|'[^']*')(\s*,\s*(-?[0-9]+(\.[0-9]+)?|'[^']*'))*\s*$");

        public static string Number(object value)
        {
            // Convert.ToString of null gives an empty string, which fails the pattern and throws.
            string s = Convert.ToString(value);
            if (!NumberPattern.IsMatch(s))
            {
                throw new ArgumentException("参数格式错误");
            }
            return s;
        }

        public static string InList(object value)
        {
            string s = Convert.ToString(value);
            if (!ListPattern.IsMatch(s))
            {
                throw new ArgumentException("参数格式错误");
            }
            return s;
        }

        public static string Text(object value)
        {
            // Each ' becomes '' and the caller wraps the result in quotes itself; e.g. it's
            // becomes it''s, and null becomes an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
