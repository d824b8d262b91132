using System.Collections;
using System.Linq;

namespace Minerel
{
    public static class DebugExtension
    {
        /// <summary>
        /// A readable text of a value for the log: collections and dictionaries with their
        /// elements, anything else by its ToString.
        /// </summary>
        public static string DebugDump(object value)
        {
            if (value == null)
            {
                return "null";
            }
            if (value is string)
            {
                return "\"" + value + "\"";
            }
            var dictionary = value as IDictionary;
            if (dictionary != null)
            {
                return "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(key => DebugDump(key) + ": " + DebugDump(dictionary[key])).ToArray()) + "}";
            }
            var enumerable = value as IEnumerable;
            if (enumerable != null)
            {
                return "[" + string.Join(", ", enumerable.Cast<object>().Select(DebugDump).ToArray()) + "]";
            }
            return value.ToString();
        }
    }
}
