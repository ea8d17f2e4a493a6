/*
 * Keeps a list of items taken from the last Reset of an observed collection and, on request,
 * copies it into the selection collection supplied by a provider. The constructor registers the
 * object as a weak-event listener, so later Reset notifications replace the remembered list
 * through ReceiveWeakEvent. AddToSelectedItems reflects only the Reset that came before it; before
 * any Reset it just clears the selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Buildings
{
    public class AutoSelection<T> : IWeakEventListener, IAutoSelection<T>
    {
        private readonly ICollection<T> selectedItems;
        /// <summary>
        /// Starts empty so that AddToSelectedItems works before any collection change arrives.
        /// </summary>
        private IList itemsToSelect = new ArrayList();

        public AutoSelection(ISelectedItemsProvider<T> provider, INotifyCollectionChanged observedCollection)
        {
            selectedItems = provider.SelectedItems;
            CollectionChangedEventManager.AddListener(observedCollection, this);
        }

        public void AddToSelectedItems()
        {
            selectedItems.Clear();

            foreach (var singleitemToSelect in itemsToSelect)
            {
                var structureItem = singleitemToSelect as IStructureItem;
                if (structureItem != null)
                {
                    structureItem.IsSelected = true;
                }
                // The cast throws InvalidCastException for an item that is not a T, after the
                // earlier items were already added.
                selectedItems.Add((T)singleitemToSelect);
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
                case NotifyCollectionChangedAction.Reset:
                    // Only Reset is handled, and its NewItems is usually null, so an empty list is
                    // remembered in that case.
                    itemsToSelect = notifyCollectionChangedEventArgs.NewItems ?? new ArrayList();
                    break;
            }
        }
    }
}
