// Stand-in for the UIWidgets library's collection extensions: ForEach over any sequence, which
// the project's order code calls on a sorted sequence of indexes.
using System;
using System.Collections.Generic;

namespace UIWidgets
{
    public static class Extensions
    {
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> handler)
        {
            foreach (var item in enumerable)
            {
                handler(item);
            }
        }
    }
}
