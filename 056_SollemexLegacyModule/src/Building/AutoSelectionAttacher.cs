/*
 * Wires an AutoSelection to a root observed collection and to the collection of each item in a
 * source list, giving each consumer a delegate that selects whatever was last added. The
 * constructor attaches for the root consumer, listens for additions to the root collection through
 * the injected weak-event manager provider, and then attaches for every existing item. Later Add
 * notifications attach the new items in the same way. Detach stops only the root listening;
 * AutoSelections already attached stay in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Core.Buildings;

namespace Sollemex.LegacyModule.Building
{
    public class AutoSelectionAttacher<T> : IAutoSelectionAttacher, IWeakEventListener
    {
        private readonly ISelectedItemsProvider<T> selectedItemsProvider;
        /// <summary>
        /// Maps an item to the collection whose additions it should auto-select. It may return
        /// null, in which case no AutoSelection is created for that item.
        /// </summary>
        private readonly Func<T, INotifyCollectionChanged> getObservedCollection;
        private readonly INotifyCollectionChanged observedCollection;
        private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangedProvider;

        public AutoSelectionAttacher(ISelectedItemsProvider<T> selectedItemsProvider,
            INotifyCollectionChanged observedCollection,
            IEnumerable<T> sourceCollection, IAutoSelectConsumer consumer,
            Func<T, INotifyCollectionChanged> getObservedCollection,
            IWeakCollectionChangeEventManagerProvider weakCollectionChangedProvider)
        {
            this.weakCollectionChangedProvider = weakCollectionChangedProvider;
            this.getObservedCollection = getObservedCollection;
            this.selectedItemsProvider = selectedItemsProvider;
            this.observedCollection = observedCollection;

            AttachAutoSelection(selectedItemsProvider, observedCollection, consumer);

            this.weakCollectionChangedProvider.AddListener(observedCollection, this);

            foreach (T item in sourceCollection)
            {
                AttachAutoSelection(selectedItemsProvider, getObservedCollection(item), item as IAutoSelectConsumer);
            }
        }

        public void Detach()
        {
            weakCollectionChangedProvider.RemoveListener(observedCollection, this);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            AttachToNewItems(e as NotifyCollectionChangedEventArgs);
            return true;
        }

        private void AttachAutoSelection(ISelectedItemsProvider<T> itemsProvider, INotifyCollectionChanged observedCollectionChanged, IAutoSelectConsumer consumer)
        {
            // A null collection means the item has nothing to observe, so the consumer's
            // SelectItem is left untouched.
            if (observedCollectionChanged == null)
            {
                return;
            }

            var autoSelection = new AutoSelection<T>(itemsProvider, observedCollectionChanged);
            // The delegate references the new AutoSelection, so that instance stays reachable as
            // long as the consumer keeps the delegate; the weak event registration alone would not
            // keep it alive.
            consumer.SelectItem = autoSelection.AddToSelectedItems;
        }

        private void AttachToNewItems(NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Only Add actions are handled; removals, replacements, moves and resets attach
                // nothing new.
                case NotifyCollectionChangedAction.Add:
                {
                    foreach (T item in e.NewItems)
                    {
                        AttachAutoSelection(selectedItemsProvider, getObservedCollection(item), item as IAutoSelectConsumer);
                    }
                    break;
                }
            }
        }
    }
}
