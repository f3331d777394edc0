using System;
using System.Text.RegularExpressions;

namespace SyriBex.Request
{
    /// <summary>
    /// 拼接SQL时对参数值的校验与转义
    /// </summary>
    internal static class SqlValue
    {
        private static readonly Regex NumberPattern = new Regex(@"^\s*-?[0-9]+(\.[0-9]+)?\s*$");
        private static readonly Regex ListPattern = new Regex(@"^\s*(-?[0-9]+(\.[0-9]+)?|'[^']*')(\s*,\s*(-?[0-9]+(\.[0-9]+)?|'[^']*'))*\s*$");

        public static string Number(object value)
        {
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
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
