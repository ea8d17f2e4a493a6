using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
    /// <summary>
    /// Mirrors the items of another observable collection that are of type T, following its later
    /// adds, removes and resets until disposed.
    /// </summary>
    public class ModelCollection<T> 
        : SelsatiaObservableCollection<T>, IDisposable where T : class
    {
        #region Private variables ...

        IObservableCollection synchronizedSource;

        #endregion

        #region Public members ...

        /// <summary>
        /// The service collection set by SynchronizeWith; null before that, or when the source is
        /// not a service collection.
        /// </summary>
        public IServiceObjectReadOnlyCollection SynchronizedSource => this.synchronizedSource as IServiceObjectReadOnlyCollection;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Copies the items present now, then subscribes; an item added between the copy and the
        /// subscription is not mirrored. Calling this twice leaves the first source subscribed.
        /// The copy raises no change events (as ObservableCollection's copying constructor), so
        /// reading a collection runs no WPF collection view code.
        /// </summary>
        public void SynchronizeWith(IObservableCollection source)
        {            
            synchronizedSource = source;
            foreach(var item in synchronizedSource.OfType<T>())
            {
                this.Items.Add(item);
            }
            // Subscribed directly (the weak CollectionChangedEventManager does not run under Mono),
            // so the source holds this collection until Dispose unsubscribes it.
            synchronizedSource.CollectionChanged += this.SourceCollectionChanged;
        }

        #endregion

        #region Protected members ...

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (synchronizedSource != null)
                {
                    synchronizedSource.CollectionChanged -= this.SourceCollectionChanged;
                }
            }
        }

        #endregion

        #region Private members ...

        void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            var action = args.Action;            
            switch (action)
            {                
                case NotifyCollectionChangedAction.Add:
                    if(args.NewItems != null)
                    {                  
                        this.CheckReentrancy();
                        // Items are appended at the end, so the event index is the count before
                        // the append, e.g. 3 existing plus 2 new gives index 3.
                        var newStartingIndex = this.Items.Count;
                        var newItems = args.NewItems.OfType<T>().ToList();
                        foreach (var item in newItems)
                        {
                            this.Items.Add(item);
                        }
                        this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, newItems, newStartingIndex));                        
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        this.CheckReentrancy();                                                                           
                        // Items of other types and items not held here are skipped, and an event
                        // is raised only if something was removed.
                        var oldItems = args.OldItems.OfType<T>().ToList();
                        IList<T> actualRemovedIt = new List<T>();
                        int actualRemovedIndex = int.MaxValue;
                        foreach (var item in oldItems)
                        {
                            var index = this.Items.IndexOf(item);
                            if(index > -1)
                            {
                                // The event reports the lowest index seen, although the removed
                                // items may not be contiguous.
                                actualRemovedIndex = Math.Min(index, actualRemovedIndex);
                                actualRemovedIt.Add(item);
                                this.Items.RemoveAt(index);
                            }
                        }                        
                        if(actualRemovedIndex != int.MaxValue)
                        {
                            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, actualRemovedIt, actualRemovedIndex));
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Reset:
                    // Clears everything, including items that never came from the source.
                    this.Clear();
                    foreach (var item in ((IEnumerable)sender).OfType<T>())
                    {
                        this.Add(item);
                    }
                    break;
                // Replace and Move from the source throw here.
                default:
                    throw new NotImplementedException("implement me if you see this.");
            }
        }

        #endregion
    }
}
