/*
 * Helpers that turn request values into SQL literal text: Str for quoted strings and Num for
 * numbers.
 */
using System;
using System.Globalization;

namespace SyriBex.Request
{
    internal static partial class SqlText
    {
        //字符串值，单引号转义
        public static string Str(object value)
        {
            string text = value == null ? string.Empty : value.ToString();
            // Doubling each quote keeps the value inside its literal; for example, it's becomes
            // it''s, and null becomes empty text.
            return text.Replace("'", "''");
        }

        //数值，非数字拒绝
        public static string Num(object value)
        {
            string text = value == null ? string.Empty : value.ToString();
            if (text.Trim() == "")
            {
                // Blank input is returned untrimmed, so callers get empty or whitespace text back.
                return text;
            }
            decimal number;
            // Only a sign, a decimal point and surrounding spaces are accepted: " -12.50 " gives
            // "-12.50", while "1,000" or "1e3" throws.
            if (!decimal.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                throw new ArgumentException("参数不是数字");
            }
            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
