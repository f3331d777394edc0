/*
 * Escapes request values for the SQL text that the request classes build.
 */
using System.Collections.Generic;

namespace SyriBex.Request
{
    internal static partial class SqlText
    {
        public static string Literal(object value)
        {
            // Null becomes empty, and each single quote is doubled, so a'b becomes a''b.
            string text = value == null ? "" : value.ToString();
            return text.Replace("'", "''");
        }

        public static string List(object value)
        {
            string text = value == null ? "" : value.ToString();
            if (text == "") return text;
            List<string> items = new List<string>();
            foreach (string item in text.Split(','))
            {
                // Each part is trimmed of spaces and outer quotes, then quoted: " 1, '2'" gives
                // '1','2'.
                items.Add("'" + item.Trim().Trim('\'').Replace("'", "''") + "'");
            }
            return string.Join(",", items);
        }
    }
}
