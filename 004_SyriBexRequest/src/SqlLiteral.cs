/*
 * Escapes a value for a single-quoted SQL literal: null becomes empty and each quote doubles, so
 * it's becomes it''s.
 */
using System.Globalization;

namespace SyriBex.Request
{
    /// <summary>
    /// 拼接SQL时的取值转义
    /// </summary>
    internal static partial class SqlLiteral
    {
        /// <summary>
        /// 用于单引号内的文本
        /// </summary>
        public static string Text(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
