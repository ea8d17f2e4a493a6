/*
 * Extends ObservableCollection with batch Add and Remove, which change the inner list silently and
 * then raise a single CollectionChanged notification, and with a clear that raises none. Its own
 * CollectionChanged event replaces the base one, and OnCollectionChanged walks the handlers
 * itself. Handlers whose target is a ListCollectionView are refreshed, and every other handler
 * gets the event arguments. Count and Item[] property changes are raised before the handlers run.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace Selsatia.Sollemex.Universal.Collections
{
    public class SelsatiaObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>, IObservableCollection<T>, IWeakEventListenerHost
    {
        public SelsatiaObservableCollection(List<T> list)
            : base(list)
        {
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
        }

        public SelsatiaObservableCollection(IEnumerable<T> collection)
            : base(collection)
        {
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
        }

        public SelsatiaObservableCollection()
        {
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
        }

        /// <summary>
        /// Handlers subscribed through this type are stored here, not in the base event, and only
        /// OnCollectionChanged below invokes them.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        public WeakEventListenerCollection WeakEventListenerCollection { get; private set; }

        /// <summary>
        /// Null is ignored. Items are appended to the inner list, which raises nothing, and then
        /// one event follows: single-item arguments for one item, a multi-item list for several,
        /// and nothing for none.
        /// </summary>
        public void Add(IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }
            var addList = items.ToList();
            foreach (var item in addList)
            {
                Items.Add(item);
            }
            if (addList.Count == 1)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addList.Single()));
                return;
            }
            if (addList.Count > 1)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addList));
            }
        }

        /// <summary>
        /// Unlike Add, a null argument makes ToList throw ArgumentNullException.
        /// </summary>
        public void Remove(IEnumerable<T> items)
        {
            var removedList = new List<T>();
            var itemList = items.ToList();
            // Matches are collected first because removing from Items while enumerating it would
            // throw. Each request entry matches one held item: with Items [a, b, a], request [a]
            // removes one a and request [a, a] removes both.
            foreach (var item in Items)
            {
                if (itemList.Contains(item))
                {
                    itemList.Remove(item);
                    removedList.Add(item);
                }
            }
            foreach (var itemRemoved in removedList)
            {
                Items.Remove(itemRemoved);
            }

            if (removedList.Count == 1)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedList.Single()));
                return;
            }
            if (removedList.Count > 1)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedList));
            }
        }

        public void AddRange(IEnumerable<T> list)
        {
            Add(list);
        }

        public void RemoveRange(IEnumerable<T> list)
        {
            Remove(list);
        }

        /// <summary>
        /// Items.Clear bypasses ClearItems, so neither CollectionChanged nor the Count and Item[]
        /// notifications are raised.
        /// </summary>
        public void ClearWithoutEventing()
        {
            Items.Clear();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));

            using (BlockReentrancy())
            {
                if (CollectionChanged != null)
                {
                    foreach (Delegate handler in this.CollectionChanged.GetInvocationList())
                    {
                        var singleHandler = handler as NotifyCollectionChangedEventHandler;
                        if (singleHandler != null)
                        {
                            
                                // ListCollectionView does not accept multi-item change arguments,
                                // so it is refreshed instead, and any exception from Refresh is
                                // swallowed.
                                if (handler.Target is ListCollectionView listCollectionView)
                                {
                                    try
                                    {
                                        listCollectionView.Refresh();
                                    }
                                    catch 
                                    {
                                    }
                                }
                                else
                                {
                                    singleHandler(this, e);
                                }
                               
                        }
                    }
                }
            }
        }
    }
}
