using System.Collections.Generic;
using System.Text;

namespace Minerel
{
    /// <summary>
    /// Collections written out for the debug log.
    /// </summary>
    public static class DebugDumpExtension
    {
        /// <summary>
        /// One "key: value" line per entry; null gives "null".
        /// </summary>
        public static string DebugDump(this Dictionary<string, string> dictionary)
        {
            if (dictionary == null)
                return "null";

            var builder = new StringBuilder();
            foreach (var pair in dictionary)
                builder.AppendLine(pair.Key + ": " + pair.Value);
            return builder.ToString();
        }

        /// <summary>
        /// The items separated by commas, e.g. "1, 2, 3"; null gives "null".
        /// </summary>
        public static string DebugDump<T>(this IEnumerable<T> list)
        {
            if (list == null)
                return "null";

            return string.Join(", ", list);
        }
    }
}
