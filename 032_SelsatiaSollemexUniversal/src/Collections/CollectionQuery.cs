/*
 * Wraps a sequence so that Where calls can be chained; each call returns a new query over a lazily
 * filtered sequence, and no filter runs until the query is enumerated.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Collections
{
    public class CollectionQuery<T> : ICollectionQuery<T>
    {
        private readonly IEnumerable<T> enumerable;

        public CollectionQuery(IEnumerable<T> items)
        {
            enumerable = items;
        }

        public ICollectionQuery<T> Where(System.Predicate<T> condition)
        {
            // The Predicate is wrapped in a lambda because LINQ's Where takes a Func.
            return new CollectionQuery<T>(enumerable.Where(item => condition(item)));
        }

        public IEnumerator<T> GetEnumerator()
        {
            return enumerable.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
