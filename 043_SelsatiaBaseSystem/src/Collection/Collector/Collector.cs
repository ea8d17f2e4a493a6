/*
 * A List that also implements ICollector, adding items through AddItem.
 */
using System.Collections.Generic;

namespace Selsatia.BaseSystem.Collection.Collector
{
    public class Collector<T> : List<T>, ICollector<T>
    {
        public void AddItem(T item)
        {
            Add(item);
        }
    }
}
