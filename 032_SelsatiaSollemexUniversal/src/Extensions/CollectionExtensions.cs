using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// A null sequence counts as empty. Only the first element is requested.
        /// </summary>
        public static bool Any(this IEnumerable items)
        {
            if (items == null)
            {
                return false;
            }

            IEnumerator enumerator = items.GetEnumerator();
            return enumerator.MoveNext();
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            // A null sequence or a null action makes this a no-op.
            if (items != null && action != null)
            {
                foreach (T item in items)
                {
                    action(item);
                }
            }
        }

        public static TOut SelectFirstOrDefault<TOut, TIn>(this IEnumerable<TIn> collection, Func<TIn, TOut> selector)
        {
            var defaultValue = default(TOut);

            foreach (var item in collection)
            {
                var value = selector(item);
                // Values equal to default(TOut) are skipped, so for int a selector result of 0 is
                // passed over. Returns the first non-default value, or default when none exists.
                if (value != null && !value.Equals(defaultValue))
                {
                    return value;
                }
            }

            return defaultValue;
        }

        public static TOut SelectLastOrDefault<TOut, TIn>(this IEnumerable<TIn> collection, Func<TIn, TOut> selector)
        {
            var defaultValue = default(TOut);
            var lastValue = default(TOut);
            foreach (var item in collection)
            {
                var value = selector(item);
                // Keeps overwriting, so the last non-default value wins. Default is returned when
                // every result was null or default.
                if (value != null && !value.Equals(defaultValue))
                {
                    lastValue = value;
                }
            }

            return lastValue;
        }

        /// <summary>
        ///     Determines whether a sequence contains no elements.
        /// </summary>
        /// <typeparam name="T">The type of the elements of source.</typeparam>
        /// <param name="source">The sequence to check for emptyness.</param>
        /// <returns>true if the source sequence contains no elements; false if the source sequence contains at least one element</returns>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            // A null source counts as empty, just like a sequence with no elements.
            return source?.Any() != true;
        }
    }
}
