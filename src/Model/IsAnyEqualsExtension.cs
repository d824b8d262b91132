/*
 * Adds an extension that tests a value against any number of candidates with the type's default
 * equality.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
    public static class IsAnyEqualsExtension
    {
        /// <summary>
        /// Whether the value equals any of the candidates.
        /// </summary>
        public static bool IsAnyEquals<T>(this T value, params T[] candidates)
        {
            var comparer = EqualityComparer<T>.Default;
            // With no candidates the loop never runs, and the result is false.
            foreach (var candidate in candidates)
            {
                if (comparer.Equals(value, candidate))
                    return true;
            }
            return false;
        }
    }
}
