using System;
using System.Linq;

namespace Minerel.Scene
{
	/// <summary>
	/// In-place sorts of an array by a first key and, among equal first keys, a second key. The
	/// sorts are stable, so items equal in both keys keep their order.
	/// </summary>
	public static class ArraySortExtension
	{
		public static void SortBy<T, TFirst, TSecond>(this T[] array, Func<T, TFirst> first, Func<T, TSecond> second, bool firstAscending, bool secondAscending)
		{
			var ordered = firstAscending ? array.OrderBy(first) : array.OrderByDescending(first);
			ordered = secondAscending ? ordered.ThenBy(second) : ordered.ThenByDescending(second);
			ordered.ToArray().CopyTo(array, 0);
		}

		public static void SortAsc<T, TFirst, TSecond>(this T[] array, Func<T, TFirst> first, Func<T, TSecond> second)
		{
			array.SortBy(first, second, true, true);
		}

		public static void SortDesc<T, TFirst, TSecond>(this T[] array, Func<T, TFirst> first, Func<T, TSecond> second)
		{
			array.SortBy(first, second, false, false);
		}
	}
}
