using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Universal.Extensions
{
    /// <summary>
    ///  IEnumerable extensions
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The first element of each key, in source order.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var keys = new HashSet<TKey>();
            foreach (var item in source)
            {
                if (keys.Add(keySelector(item)))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// performs a deligated action for each item
        /// </summary>
        /// <typeparam name="TClass">any type</typeparam>
        /// <param name="enumeration">the enumeration</param>
        /// <param name="actionHandler">the action to perform</param>
        public static void Foreach<TClass>(this IEnumerable<TClass> enumeration, Action<TClass> actionHandler)
        {
            // A null action makes this a no-op, and the sequence is not read at all, so a null
            // sequence does not throw in that case.
            if (actionHandler != null)
            {
                foreach (var e in enumeration)
                {
                    actionHandler(e);
                }
            }
        }

        /// <summary>
        /// finds the index of a items position in a enumeration
        /// </summary>
        /// <typeparam name="T">any type</typeparam>
        /// <param name="source">the enumeration</param>
        /// <param name="value">the item to find</param>
        /// <returns>the index of the found item or -1 if not found</returns>
        public static int IndexOf<T>(this IEnumerable<T> source, T value) 
        {
            // Positions count from zero in enumeration order. An empty sequence or no match gives
            // -1.
            int index = 0;
            // The default comparer is used, so a null value matches the first null item instead of
            // throwing.
            var comparer = EqualityComparer<T>.Default;
            foreach (T item in source)
            {
                if (comparer.Equals(item, value))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Splits a enumerable in enumarable chunks
        /// </summary>
        /// <typeparam name="TClass">any type</typeparam>
        /// <param name="fullList">the enumerabe to split</param>
        /// <param name="chunkSize">the size of each chunk</param>
        /// <returns>the chunks</returns>
        public static IEnumerable<IEnumerable<TClass>> Partition<TClass>(this IEnumerable<TClass> fullList, int chunkSize)
        {
            // Because this is an iterator, this check only runs when the result is first
            // enumerated, not when Partition is called.
            if (chunkSize < 1)
            {
                throw new ArgumentException( "chunksize needs to be greater than 0.");
            }

            // Every chunk reads from this one enumerator, so each chunk must be fully enumerated,
            // in order, before the next is requested. Otherwise the leftover items spill into the
            // following chunk.
            var enumerator = fullList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // MoveNext has already moved onto the first item of the chunk, so GetChunk starts
                // from Current. Example: five items with chunk size 2 give [1,2], [3,4], [5].
                yield return GetChunk(enumerator, chunkSize);
            }
        }

        /// <summary>
        /// Converts an enumeration to a IEnumerable
        /// </summary>
        /// <param name="enumerator">the enumeraton</param>
        /// <returns>the converted enumeration</returns>
        public static IEnumerable ToIEnumerable(this IEnumerator enumerator)
        {
            // Reads from wherever the enumerator currently stands and consumes it. It is never
            // reset, so a second enumeration yields nothing more.
            while (enumerator.MoveNext())
                yield return enumerator.Current;
        }

        /// <summary>
        /// Flattens a IEnumerable of IEnumerables into a single list 
        /// </summary>
        /// <typeparam name="T">any type</typeparam>
        /// <param name="source">the source enuemration</param>
        /// <returns>The flattened list</returns>
        public static IEnumerable<T> SelectMany<T>(this IEnumerable<IEnumerable<T>> source)
        {
            // The lambda argument binds to the two-parameter LINQ SelectMany, not back to this
            // method, so there is no recursion.
            return source.SelectMany(entry => entry);
        }

        /// <summary>
        /// selects and filters items
        /// </summary>
        /// <typeparam name="TIn">the source type</typeparam>
        /// <typeparam name="TOut">the target type</typeparam>
        /// <param name="source">the enumeration</param>
        /// <param name="selector">the map code path</param>
        /// <param name="where">the filter code path</param>
        /// <returns>The mapped and filtered list</returns>
        public static IEnumerable<TOut> SelectWhere<TIn, TOut>(this IEnumerable<TIn> source, Func<TIn, TOut> selector, Predicate<TOut> where)
        {
            foreach (var s in source)
            {
                // A null result is dropped before the predicate runs, so the predicate never
                // receives null. For value-type results the null test is always true.
                var t = selector(s);
                if (t != null && where(t))
                {
                    yield return t;
                }
            }
        }

        /// <summary>
        /// Filters and maps a enumeration
        /// </summary>
        /// <typeparam name="TIn">the source type</typeparam>
        /// <typeparam name="TOut">the target type</typeparam>
        /// <param name="source">the enumeration</param>
        /// <param name="where">the filter code path</param>
        /// <param name="selector">the target mapper code path</param>
        /// <returns>the filtered and mapped list</returns>
        public static IEnumerable<TOut> WhereSelect<TIn, TOut>(this IEnumerable<TIn> source, Predicate<TIn> where, Func<TIn, TOut> selector)
        {
            foreach (var s in source)
            {
                // The filter is applied to the input and the null test to the output.
                if (where(s))
                {
                    var t = selector(s);
                    if (t != null)
                    {
                        yield return t;
                    }
                }
            }
        }

        /// <summary>
        /// Filters mapped items if found otherwise nullls
        /// </summary>
        /// <typeparam name="TIn">the source type</typeparam>
        /// <typeparam name="TOut">the target type</typeparam>
        /// <param name="source">the enumeration</param>
        /// <param name="selector">the map code path</param>
        /// <param name="where">the filter code path</param>
        /// <returns>null or the item</returns>
        public static TOut SelectWhereFirstOrDefault<TIn, TOut>(this IEnumerable<TIn> source, Func<TIn, TOut> selector,
            Predicate<TOut> where)
        {
            foreach (var s in source)
            {
                var t = selector(s);
                if (t != null && where(t))
                {
                    return t;
                }
            }
            // For a value-type TOut this is zero or its equivalent, which cannot be told apart
            // from a matching zero result.
            return default(TOut);
        }

        /// <summary>
        /// Maps and filters a item if found otherwise nulls
        /// </summary>
        /// <typeparam name="TIn">the source type</typeparam>
        /// <typeparam name="TOut">the target type</typeparam>
        /// <param name="source">the enumeration</param>
        /// <param name="where">the filter code path</param>
        /// <param name="selector">the map code path</param>
        /// <returns>null or the item</returns>
        public static TOut WhereSelectFirstOrDefault<TIn, TOut>(this IEnumerable<TIn> source, Predicate<TIn> where, 
            Func<TIn, TOut> selector)
        {
            foreach (var s in source)
            {
                if (where(s))
                {
                    var t = selector(s);
                    // Also skips results whose own Equals reports them equal to null.
                    if (t != null && !t.Equals(null))
                    {
                        return t;
                    }
                }
            }
            return default(TOut);
        }

        /// <summary>
        /// returns the first item of a sequance if there are only on items
        /// if there ar 2 items or zero null will be returned.
        /// dont use for enumerations
        /// </summary>
        /// <typeparam name="T">any reference type</typeparam>
        /// <param name="source">the enuemeration</param>
        /// <returns>the item or null</returns>
        public static T SingleOrNull<T>(this IEnumerable<T> source) where T : class
        {
            using (var enumerator = source.GetEnumerator())
            {
                // Returns null for an empty sequence, for more than one item, and for a single
                // item that is null.
                if (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    // The second MoveNext only runs when the first item is non-null.
                    if (current != null && !enumerator.MoveNext())
                    {
                        return current;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The items that are not null, in source order.
        /// </summary>
        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> source) where T : class
        {
            return source.Where(item => item != null);
        }

        private static IEnumerable<TClass> GetChunk<TClass>(IEnumerator<TClass> enumerator, int chunkSize)
        {
            do
            {
                // Counts down so at most chunkSize items are yielded. The loop stops without
                // advancing past the last yielded item, leaving the outer MoveNext to step to the
                // next chunk's first item.
                chunkSize--;
                yield return enumerator.Current;
            }
            while (chunkSize > 0 && enumerator.MoveNext());
        }

        /// <summary>
        /// The element with the greatest key (the first of them when several share it), or the default when the source is empty.
        /// </summary>
        public static T SingleOrDefaultMax<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            return source.OrderByDescending(keySelector).FirstOrDefault();
        }
    }
}
