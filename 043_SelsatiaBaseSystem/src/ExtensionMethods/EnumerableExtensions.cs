using System;
using System.Collections.Generic;

namespace Selsatia.BaseSystem.ExtensionMethods
{
    /// <summary>
    /// The extensions methods for the enumerable support.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Executes the action for each object if it is not null.
        /// </summary>
        /// <typeparam name="TClass">The type of the enumeration.</typeparam>
        /// <param name="enumeration">The enumeration.</param>
        /// <param name="actionHandler">The action that shall be executed on each object.</param>
        public static void Foreach<TClass>(this IEnumerable<TClass> enumeration, Action<TClass> actionHandler)
        {
            // A null action returns at once without touching the enumeration.
            if (actionHandler != null)
            {
                foreach (var item in enumeration)
                {
                    actionHandler(item);
                }
            }
        }

        /// <summary>
        /// Partitions objects by the given chunk size.
        /// </summary>
        /// <example>
        /// Partitioning a 'list' of {a,b,c,d,e,f}. 
        /// <code>
        /// result = list.Partition(4);
        /// // partition the elements into sets of 4
        /// result is {{a,b,c,d},{e,f}}
        /// </code>
        /// </example>
        /// <typeparam name="TClass">The type of the objects in the list to partition.</typeparam>
        /// <param name="fullList">The full list of elements that shall be partitioned.</param>
        /// <param name="chunkSize">Size of the chunk.</param>
        /// <returns>
        /// The partitioned list of elements as list of collections.
        /// </returns>
        /// <exception cref="ArgumentException">chunksize needs to be greater than 0.</exception>
        public static IEnumerable<IEnumerable<TClass>> Partition<TClass>(this IEnumerable<TClass> fullList, int chunkSize)
        {
            // This is an iterator method, so the check runs at the first MoveNext, not when
            // Partition is called.
            if (chunkSize < 1)
            {
                throw new ArgumentException("chunksize needs to be greater than 0.");
            }

            // Every chunk shares this one enumerator. Each chunk must be read fully, in order,
            // before the next one. If a chunk is left unread, the outer loop moves on by only one
            // item: six items with Partition(2).Count() give 6, not 3.
            var enumerator = fullList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                yield return GetChunk(enumerator, chunkSize);
            }
        }

        /// <summary>
        /// The outer MoveNext has already placed the enumerator on the chunk's first item.
        /// </summary>
        private static IEnumerable<TClass> GetChunk<TClass>(IEnumerator<TClass> enumerator, int chunkSize)
        {
            do
            {
                chunkSize--;
                // Current is yielded before the next move, and the loop stops as soon as the quota
                // is used, so the item after the chunk is never taken. With size 4 on {a..f}, the
                // first chunk stops on d and the outer loop then moves to e.
                yield return enumerator.Current;
            } while (chunkSize > 0 && enumerator.MoveNext());
        }
    }
}
