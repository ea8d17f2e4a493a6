using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// Keeps no order between adds and removes and does not drop duplicates; an item registered
    /// twice is reported twice.
    /// </summary>
    public class DeferredEventContainer<T>
    {
        private readonly IList<T> itemsForDeferredAddEventing = new List<T>();
        private readonly IList<T> itemsForDeferredDeleteEventing = new List<T>();

        /// <summary>
        /// Queues an item for later add event raising.
        /// </summary>
        /// <param name="addEvent">The object to be considered for delayed add event raising.</param>
        public void RegisterAdd(T addEvent)
        {
            itemsForDeferredAddEventing.Add(addEvent);
        }

        /// <summary>
        /// Queues an item for later remove event raising.
        /// </summary>
        /// <param name="removeEvent">The object to be considered for delayed remove event raising.</param>
        public void RegisterRemove(T removeEvent)
        {
            itemsForDeferredDeleteEventing.Add(removeEvent);
        }

        public void RaiseEvents(System.Action<NotifyCollectionChangedEventArgs> raiseCollectionChangedEvent)
        {
            if (itemsForDeferredDeleteEventing.Any())
            {
                // Removals go out before additions, so a listener sees an item that was both
                // removed and re-added end up present. ToList passes a snapshot, so the Clear
                // below cannot empty the list the handler holds.
                raiseCollectionChangedEvent(
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                        itemsForDeferredDeleteEventing.ToList()));
            }
            
            if (itemsForDeferredAddEventing.Any())
            {
                raiseCollectionChangedEvent(
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                        itemsForDeferredAddEventing.ToList()));
            }

            // Queues are emptied only after both callbacks return; if the callback throws,
            // everything stays queued and a retry sends the removals again.
            Clear();
        }

        public void Clear()
        {
            itemsForDeferredDeleteEventing.Clear();
            itemsForDeferredAddEventing.Clear();
        }

        public bool AnyEvents()
        {
            return itemsForDeferredAddEventing.Any() || itemsForDeferredDeleteEventing.Any();
        }
    }
}
