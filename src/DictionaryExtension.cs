using System.Collections.Generic;

namespace Minerel
{
    /// <summary>
    /// A dictionary used as a cache: Get answers the default value for a key not yet cached.
    /// </summary>
    public static class DictionaryExtension
    {
        public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }

        public static void Cache<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }
    }
}
