using System.Collections;
using System.Linq;

namespace Minerel
{
    /// <summary>
    /// Values written out for the debug log.
    /// </summary>
    public static class DebugDumpExtension
    {
        /// <summary>
        /// A collection as "[a, b, c]", any other object as "Type { field: value, ... }" over its
        /// public fields, and a value with no public field by its ToString; null gives "null".
        /// The items and field values are written by their ToString.
        /// </summary>
        public static string DebugDump(this object obj)
        {
            if (obj == null || obj is string || obj is IEnumerable)
                return Value(obj);

            var type = obj.GetType();
            var fields = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            if (type.IsPrimitive || type.IsEnum || fields.Length == 0)
                return obj.ToString();

            return type.Name + " { " + string.Join(", ", fields.Select(f => f.Name + ": " + Value(f.GetValue(obj)))) + " }";
        }

        private static string Value(object obj)
        {
            if (obj == null)
                return "null";

            var enumerable = obj as IEnumerable;
            if (enumerable != null && !(obj is string))
                return "[" + string.Join(", ", enumerable.Cast<object>().Select(a => a == null ? "null" : a.ToString())) + "]";

            return obj.ToString();
        }
    }
}
