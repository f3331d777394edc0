using System.Globalization;

namespace SyriBex.Request
{
    /// <summary>
    /// 拼接SQL时的取值转义
    /// </summary>
    internal static class SqlLiteral
    {
        /// <summary>
        /// 用于单引号内的文本
        /// </summary>
        public static string Text(object value)
        {
            // Doubling each single quote keeps a value such as O'Neil inside one SQL string
            // literal; null becomes an empty text.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 用于数值位置：数字原样返回，其余按文本加引号
        /// </summary>
        public static string Number(object value)
        {
            string text = value == null ? "" : value.ToString();
            decimal number;
            // Only sign, decimal point and surrounding blanks are accepted, with the invariant
            // culture, so "12.5" stays bare while "1,000" or "1e3" get quoted.
            if (text.Trim() == "" || decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out number))
            {
                return text;
            }
            // Anything that isn't a plain number is sent as a quoted, escaped string, so Oracle
            // sees a literal and not SQL text.
            return "'" + text.Replace("'", "''") + "'";
        }
    }
}
