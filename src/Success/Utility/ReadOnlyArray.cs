/*
 * Wraps an array behind an indexer, a length and enumeration, with no setter; ToReadOnly builds
 * one from any array.
 */
using System.Collections;
using System.Collections.Generic;

namespace Minerel.Success.Utility
{
    public class ReadOnlyArray<T> : IEnumerable<T>
    {
        private readonly T[] source;

        public ReadOnlyArray(T[] source)
        {
            // Keeps the reference without copying it, so later changes to the source array show
            // through.
            this.source = source;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public T this[int index]
        {
            // Out-of-range indexes throw, just as they do on the underlying array.
            get { return source[index]; }
        }

        public int Length
        {
            get { return source.Length; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)source).GetEnumerator();
        }
    }

    public static class ArrayExtension
    {
        public static ReadOnlyArray<T> ToReadOnly<T>(this T[] source)
        {
            return new ReadOnlyArray<T>(source);
        }
    }
}
