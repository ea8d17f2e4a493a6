/*
 * Mirrors a publisher collection into a read-only list of subscribers. Each subscriber is built
 * asynchronously from its publisher and stored in a dictionary under the key that
 * getSubscriberProperty returns. The constructor starts an initial load of every publisher, and
 * only once that finishes does it register a change observer whose events go to
 * PublisherChangedAsync. Additions are built and stored like the initial load, removals look keys
 * up with getPublisherProperty, and Reset clears everything, so the two key functions must yield
 * equal keys for a publisher and its subscriber. Change notifications and the Count and Item[]
 * property changes are sent through Dispatch at Normal priority.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Universal.Collections
{
    public class SelsatiaSyncedObservableCollectionAsync<TPublisher, TSubscriber, TKey>
        : IObservableCollection<TSubscriber>, INotifyPropertyChanged, IReadOnlyList<TSubscriber>, IDisposable, IWeakEventListenerHost
    {
        private readonly Func<TPublisher, TKey> getPublisherProperty;
        private readonly Func<TSubscriber, TKey> getSubscriberProperty;
        private readonly Func<TPublisher, Task<TSubscriber>> createSubscriber;
        /// <summary>
        /// Keys are boxed TKey values compared with object.Equals, and enumeration and indexing
        /// follow the dictionary's order, not the publisher's.
        /// </summary>
        private IDictionary<Object, TSubscriber> items = new Dictionary<Object, TSubscriber>();

        public SelsatiaSyncedObservableCollectionAsync(Func<TSubscriber, TKey> getSubscriberProperty,
            Func<TPublisher, TKey> getPublisherProperty,
           Func<TPublisher, Task<TSubscriber>> createSubscriber,
            IObservableCollection<TPublisher> publisher)
        {
            this.getPublisherProperty = getPublisherProperty;
            this.getSubscriberProperty = getSubscriberProperty;
            this.createSubscriber = createSubscriber;

            InitAndObserve(publisher).Load();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public int Count { get { return items.Count; } }

        public TSubscriber this[int index]
        {
            // ElementAt walks the values from the start, so each lookup costs time in proportion
            // to index; an index outside 0..Count-1 throws ArgumentOutOfRangeException.
            get { return this.items.Values.ElementAt(index); }
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public IEnumerator<TSubscriber> GetEnumerator()
        {
            return items.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void ClearWithoutEventing()
        {
            // Disposes only the subscribers that implement IDisposable before dropping them, and
            // raises no event.
            this.items.Values.OfType<IDisposable>().ForEach(disposable => disposable.Dispose());
            this.items.Clear();
        }

        public void Clear()
        {
            ClearWithoutEventing();
            RaiseNotifyCollectionChangedReset();
        }

        /// <summary>
        /// Raises no Reset, unlike Clear.
        /// </summary>
        public void Dispose()
        {
            this.WeakEventListenerCollection.DisposeItemsAndClear();
            ClearWithoutEventing();
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            Dispatch(() =>
            {
                NotifyProperties();
                if (CollectionChanged != null)
                {
                    foreach (Delegate handler in this.CollectionChanged.GetInvocationList())
                    {
                        var singleHandler = handler as NotifyCollectionChangedEventHandler;
                        if (singleHandler != null)
                        {
                            // A collection view is refreshed instead of receiving the arguments,
                            // because Add and Remove can carry several items and
                            // ListCollectionView rejects multi-item arguments. Exceptions from
                            // Refresh are swallowed.
                            var collectionView = handler.Target as System.ComponentModel.ICollectionView;
                            if (collectionView != null)
                            {
                                try
                                {
                                    collectionView.Refresh();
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
            });
        }

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static void Dispatch(Action action)
        {
            global::Selsatia.Sollemex.Universal.Helper.Dispatch.Action(action, DispatcherPriority.Normal, false);
        }

        private async Task<int> InitAndObserve(IObservableCollection<TPublisher> publisher)
        {
            // Observation starts only after every initial subscriber is built and stored, and the
            // returned count is the number of stored subscribers.
            var added = await AddInternal(publisher).ConfigureAwait(false);
            new CollectionObserverFactory()
                .Observe(publisher)
                .OnChangeDo(args => PublisherChangedAsync(args).Load())
                .Register(this);

            return added;
        }

        private async Task PublisherChangedAsync(NotifyCollectionChangedEventArgs args)
        {
            // Replace and Move match no case and change nothing.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var added = args.NewItems.OfType<TPublisher>();
                    await AddInternal(added).ConfigureAwait(false);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // Keys come from the removed publishers, and publishers whose key is not
                    // stored are skipped.
                    var removedKeys = args.OldItems.OfType<TPublisher>().Select(getPublisherProperty);
                    IList<TSubscriber> removedList = new List<TSubscriber>();
                    foreach (var removedKey in removedKeys)
                    {
                        if (items.ContainsKey(removedKey))
                        {
                            var removedItem = items[removedKey];
                            bool removed = items.Remove(removedKey);

                            if (removed)
                            {
                                removedList.Add(removedItem);
                            }
                        }
                    }
                   
                    // One event is raised for all removed subscribers, and the disposal of the
                    // IDisposable ones follows the raise call.
                    this.RaiseNotifyCollectionChangedRemove(removedList);
                   
                    removedList.OfType<IDisposable>().ForEach(disposable => disposable.Dispose());

                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Clear disposes and drops all subscribers and raises Reset; nothing is
                    // reloaded from the publisher.
                    this.Clear();
                    break;
            }
        }

        private async Task<int> AddInternal(IEnumerable<TPublisher> newPublishers)
        {
            IList<TSubscriber> newItems = new List<TSubscriber>();
            foreach (var newPublisher in newPublishers)
            {
               // Subscribers are built one at a time, each awaited before the next starts. Because
               // of ConfigureAwait(false), the rest of the method, including the dictionary
               // update, can run on a thread-pool thread.
               var newItem = await createSubscriber(newPublisher).ConfigureAwait(false);
                newItems.Add(newItem);
            }
            // A subscriber whose key is already stored is left out, so every item stored here is
            // announced.
            newItems = newItems.Where(item => !items.ContainsKey(getSubscriberProperty(item))).ToList();
            // Keys must also be distinct within one batch, since Dictionary.Add throws
            // ArgumentException for a key already present. Example: new subscribers keyed 7 and 9,
            // with 7 already stored, leave only 9, raise a single-item Add and return 1.
            newItems.ForEach(item => items.Add(getSubscriberProperty(item), item));
            RaiseNotifyCollectionChangedAdd(newItems);
            return newItems.Count;
        }

        private void NotifyProperties()
        {
            OnPropertyChanged(nameof(Count));
            OnPropertyChanged("Item[]");
        }

        private void RaiseNotifyCollectionChangedAdd(IList<TSubscriber> list)
        {
            // No event is raised for an empty list; one item gets single-item arguments and more
            // items get the list.
            if (list.Count == 1)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list.Single()));
                return;
            }
            if (list.Count > 1)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list));
            }
        }

        private void RaiseNotifyCollectionChangedReset()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Same rule as the Add variant: nothing is raised for an empty list.
        /// </summary>
        private void RaiseNotifyCollectionChangedRemove(IList<TSubscriber> changedItems)
        {

            if (changedItems.Count == 1)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, changedItems.Single()));
                return;
            }
            if (changedItems.Count > 1)
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, changedItems));
            }
        }
    }
}
