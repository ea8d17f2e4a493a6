/*
 * Holds sortable children grouped by location id. A lookup by an unknown id yields an empty array
 * instead of throwing, and enumerating the whole object flattens every group into one sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Sorting
{
    internal class LocationChildren : ILocationChildren
    {
        private readonly IDictionary<string, IEnumerable<ISortableLocatableItem>> items = new Dictionary<string, IEnumerable<ISortableLocatableItem>>();

        public IDictionary<string, IEnumerable<ISortableLocatableItem>> Items => items;

        public IEnumerable<ISortableLocatableItem> this[string id]
        {
            get
            {
                if (!items.ContainsKey(id))
                {
                    return new ISortableLocatableItem[0];
                }

                return items[id];
            }
        }

        public IEnumerator<ISortableLocatableItem> GetEnumerator()
        {
            // Group order follows the dictionary's value order; items within a group keep their
            // stored order.
            return items.Values.SelectMany(children => children).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(string locationId, IEnumerable<ISortableLocatableItem> children)
        {
            // Throws on a duplicate location id, as Dictionary.Add does.
            items.Add(locationId, children);
        }

        public void Clear()
        {
            items.Clear();
        }
    }
}
