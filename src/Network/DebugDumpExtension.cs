using System.Collections.Generic;
using System.Text;

namespace Minerel.Network
{
    public static class DebugDumpExtension
    {
        /// <summary>
        /// One "key: value" line per entry, for the request log; null gives "null".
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
    }
}
