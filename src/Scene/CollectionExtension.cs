using System;
using System.Collections.Generic;

namespace Minerel.Scene
{
    /// <summary>
    /// Lookups of the screens' caches and lists that answer the default value (null for objects)
    /// instead of throwing when the key or index is not there.
    /// </summary>
    public static class CollectionExtension
    {
        /// <summary>
        /// 追加か上書き
        /// </summary>
        public static void Cache<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        public static bool IsContainsKey<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            dictionary.TryGetValue(key, out value);
            return value;
        }

        public static T Get<T>(this List<T> list, int index)
        {
            if (index < 0 || index >= list.Count)
            {
                return default(T);
            }
            return list[index];
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
