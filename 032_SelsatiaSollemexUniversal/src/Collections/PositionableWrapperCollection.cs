/*
 * Keeps a list of the IPositionable items found in a source collection. The list is loaded in
 * SmartIndex order at construction, then kept in step with the source's Add, Remove and Reset
 * changes through a weak collection listener. Every held item also has a weak listener on its
 * SmartIndex property, which the Add and Remove of this class attach and detach. Events are handed
 * to Dispatch.Action at Normal priority before any change is applied, and a SmartIndex change
 * takes the item out and appends it again.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Collections
{
    public class PositionableWrapperCollection : ObservableCollection<IPositionable>, IWeakEventListener,IPositionableWrapperCollection
    {
        private readonly IObservableCollection sourceCollection;
        

        public PositionableWrapperCollection(IObservableCollection observableCollection)
        {
            sourceCollection = observableCollection;
            // Items that are not IPositionable are left out, and the sort applies only to this
            // first load; later additions are appended.
            foreach (var item in observableCollection.OfType<IPositionable>().OrderBy(i => i.SmartIndex))
            {
                Add(item);
            }
            CollectionChangedEventManager.AddListener(observableCollection, this);
        }

        /// <summary>
        /// Hides the base Add rather than overriding it, so the listener is attached only when the
        /// call is made through this type.
        /// </summary>
        public void Add(IPositionable positionable)
        {
            PropertyChangedEventManager.AddListener(positionable, this, "SmartIndex");
            base.Add(positionable);
        }

        public bool Remove(IPositionable positionable)
        {
            PropertyChangedEventManager.RemoveListener(positionable, this, "SmartIndex");
            return base.Remove(positionable);
        }

        public void Detach()
        {
            // Detaches from the items held here.
            foreach (IPositionable positionable in this)
            {
                PropertyChangedEventManager.RemoveListener(positionable, this, "SmartIndex");
            }
        }
       
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            Dispatch.Action(() =>
            {
                if (e is NotifyCollectionChangedEventArgs)
                {
                    ModelCollectionChanged(e as NotifyCollectionChangedEventArgs);
                }
                if (e is PropertyChangedEventArgs)
                {
                    SmartIndexChanged(e as PropertyChangedEventArgs, sender);
                }
            }, DispatcherPriority.Normal);

            // Returns true for every event, whatever its type.
            return true;
        }

        /// <summary>
        /// Detaches before clearing so that no SmartIndex listener outlives the item's removal from
        /// the list.
        /// </summary>
        public new void Clear()
        {
            Detach();
            base.Clear();
        }

        private void SmartIndexChanged(PropertyChangedEventArgs eventArgs, object sender)
        {
            var positionable = sender as IPositionable;
            if (positionable != null)
            {
                // Remove and then Add moves the item to the end of the list and registers its
                // listener again.
                Remove(positionable);
                Add(positionable);
            }
        }

        private void ModelCollectionChanged(NotifyCollectionChangedEventArgs eventArgs)
        {
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Items that are not IPositionable are skipped, as in the constructor.
                    foreach (IPositionable itemAdded in eventArgs.NewItems.OfType<IPositionable>())
                    {
                        Add(itemAdded);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IPositionable itemRemoved in eventArgs.OldItems.OfType<IPositionable>())
                    {
                        Remove(itemRemoved);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    throw new NotImplementedException();
                case NotifyCollectionChangedAction.Move:
                    throw new NotImplementedException();
                case NotifyCollectionChangedAction.Reset:
                    // Empties this list without reading the source again.
                    Clear();
                    break;
            }
        }
    }
}
