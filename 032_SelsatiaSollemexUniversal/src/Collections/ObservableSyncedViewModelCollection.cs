/*
 * Keeps a list of view models in step with an observable collection of models. The constructor
 * builds one view model per model through the factory. It then attaches a handler that posts each
 * later source change through Dispatch.Action at Normal priority, and OnSourceCollectionChanged
 * replays that change at the same indexes. View models leaving the list are disposed when they
 * implement IDisposable, and an optional callback gets every change after it has been applied.
 * Dispose disposes the token from that subscription and the view models still held.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Threading;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Universal.Collections
{
    public class ObservableSyncedViewModelCollection<TModel, TViewModel> : ObservableCollection<TViewModel>, IDisposable
    {
        private readonly ObservableCollection<TModel> source;
        /// <summary>
        /// Called once per model: for each model at construction and for each item of an Add,
        /// Replace or Reset.
        /// </summary>
        private readonly Func<TModel, TViewModel> viewModelFactory;
        private WeakEventCollectionToken token;
        /// <summary>
        /// Optional, and null means no callback. When set, it receives the source's sender and args
        /// after the change has been applied here.
        /// </summary>
        private readonly Action<object, NotifyCollectionChangedEventArgs> collectionChanged;

        /// <summary>
        /// The source is read eagerly through the factory before the handler is attached. A null
        /// source makes Select throw before any field is set.
        /// </summary>
        public ObservableSyncedViewModelCollection(ObservableCollection<TModel> source,
                                                   Func<TModel, TViewModel> viewModelFactory,
                                                   Action<object, NotifyCollectionChangedEventArgs> collectionChanged =
                                                       null)
            : base(source.Select(viewModelFactory))
        {
            this.source = source;
            this.viewModelFactory = viewModelFactory;
            this.collectionChanged = collectionChanged;
            token =
                this.source.AddCollectionChangeHandler(
                    (s, e) =>
                    Dispatch.Action(() => OnSourceCollectionChanged(s, e), DispatcherPriority.Normal, false));
        }

        private TViewModel CreateViewModel(TModel model)
        {
            return viewModelFactory(model);
        }

        /// <summary>
        /// Assumes this list mirrors the source as it stood just before the change, because the
        /// indexes from the args are used unchanged.
        /// </summary>
        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Items go in one after another from NewStartingIndex, keeping their order:
                    // start 2 with three items places them at 2, 3 and 4.
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        Insert(e.NewStartingIndex + i, CreateViewModel(
                                                           (TModel) e.NewItems[i]));
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    if (e.OldItems.Count == 1)
                    {
                        Move(e.OldStartingIndex, e.NewStartingIndex);
                    }
                    else
                    {
                        // For several items, the affected view models are copied out by position
                        // first, removed from OldStartingIndex, then reinserted in order from
                        // NewStartingIndex.
                        var items = this.Skip(e.OldStartingIndex).Take(e.OldItems.Count).ToList();
                        for (int i = 0; i < e.OldItems.Count; i++)
                        {
                            IDisposable disposable = this[e.OldStartingIndex] as IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                            RemoveAt(e.OldStartingIndex);
                        }
                        for (int i = 0; i < items.Count; i++)
                        {
                            Insert(e.NewStartingIndex + i, items[i]);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removing at the same index repeatedly works because each RemoveAt shifts the
                    // rest down: start 1 with two items removes the entries that were at 1 and 2.
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        IDisposable disposable = this[e.OldStartingIndex] as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                        RemoveAt(e.OldStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Each old view model is disposed before one built from the matching NewItems
                    // entry takes its slot, so the list length stays the same.
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        IDisposable disposable = this[e.OldStartingIndex + i] as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                        this[e.OldStartingIndex + i] = CreateViewModel(
                                                           (TModel) e.NewItems[i]);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A Reset clears everything; the view models are disposed first. They are
                    // rebuilt only from NewItems, which is normally null for a Reset.
                    foreach (var disposable in this.OfType<IDisposable>().ToList())
                    {
                        disposable.Dispose();
                    }
                    Clear();
                    if (e.NewItems != null)
                    {
                        for (int i = 0; i < e.NewItems.Count; i++)
                        {
                            Add(CreateViewModel(
                                    (TModel) e.NewItems[i]));
                        }
                    }
                    break;
            }

            // Runs inside the same dispatched call after the list was updated, so the callback
            // already sees the view models in step.
            if (collectionChanged != null)
            {
                collectionChanged(sender, e);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does any work; the view models stay in the list after being
        /// disposed.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (token != null)
                {
                    token.Dispose();
                }
                foreach (var disposable in this.OfType<IDisposable>())
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
