/*
 * An enumerable that can be narrowed by a Predicate, with Where returning another query so that
 * conditions can be chained.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    public interface ICollectionQuery<T> : IEnumerable<T>
    {
        ICollectionQuery<T> Where(Predicate<T> condition);
    }
}
