/*
 * Gives dictionaries a lookup that returns the supplied default instead of throwing when the key
 * is absent.
 */
using System.Collections.Generic;

namespace Minerel.Scene.CharacterList
{
	internal static class DictionaryExtension
	{
		public static TValue GetOr<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
		{
			TValue value;
			if (dictionary.TryGetValue(key, out value))
			{
				return value;
			}
			return defaultValue;
		}
	}
}
