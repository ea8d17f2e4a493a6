/*
 * Remembers the items most recently added to an observed collection so that a later call can make
 * them the current selection. The constructor takes the provider's selected-items collection and
 * registers itself as a weak listener on the observed collection. Each Add notification replaces
 * the remembered list, and AddToSelectedItems later clears the selection and refills it from that
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Sollemex.LegacyModule.Contracts.Building;

namespace Sollemex.LegacyModule.Building
{
    public class AutoSelection<T> : IWeakEventListener, IAutoSelection<T>
    {
        private readonly ICollection<T> selectedItems;
        /// <summary>
        /// Holds only the NewItems of the last Add notification. It starts empty, so selecting
        /// before any Add just clears the selection.
        /// </summary>
        private IList itemsToSelect = new ArrayList();

        public AutoSelection(ISelectedItemsProvider<T> provider,
            INotifyCollectionChanged observedCollection)
        {
            selectedItems = provider.SelectedItems;
            CollectionChangedEventManager.AddListener(observedCollection, this);
        }

        public void AddToSelectedItems()
        {
            selectedItems.Clear();

            // Items that implement IStructureItem are also flagged as selected themselves, while
            // every item is added to the selection collection.
            foreach (T item in itemsToSelect)
            {
                var asStructureItem = item as IStructureItem;
                if (asStructureItem != null)
                {
                    asStructureItem.IsSelected = true;
                }

                selectedItems.Add(item);
            }
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            OnCollectionChanged(e as NotifyCollectionChangedEventArgs);
            return true;
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            switch (notifyCollectionChangedEventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    itemsToSelect = notifyCollectionChangedEventArgs.NewItems;
                    break;
            }
        }
    }
}
