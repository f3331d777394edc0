/*
 * Number trims the input and parses it as an invariant-culture decimal, so "1,234.50" becomes
 * "1234.50"; null or non-numeric input throws FormatException.
 */
using System;
using System.Globalization;

namespace SyriBex.Request
{
    internal static partial class SqlLiteral
    {
        public static string Number(object value)
        {
            string text = value == null ? "" : value.ToString().Trim();
            decimal number;
            if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                throw new FormatException("数值参数无效: " + text);
            }
            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
