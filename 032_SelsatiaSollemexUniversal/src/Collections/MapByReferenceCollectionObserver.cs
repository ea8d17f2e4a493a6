/*
 * Mirrors a model collection into a view-model collection. At construction it subscribes to the
 * publisher's change events through the supplied manager. For each added model it asks the creator
 * for a view model, records the pair in map and appends the view model to subscriber. For each
 * removed model it looks the view model up in map and takes it out of both. Other actions change
 * nothing, every event is answered with true, and Unregister detaches the listener.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Collections
{
    public class MapByReferenceCollectionObserver<TModel, TViewModel> : IWeakEventListener, ICollectionObserver<TModel, TViewModel>
    {
        private readonly INotifyCollectionChanged publisher;
        private readonly ICollection<TViewModel> subscriber;
        private readonly IViewModelCreator<TModel, TViewModel> creator;
        private readonly IWeakCollectionChangeEventManagerProvider manager;
        /// <summary>
        /// Links each model to the view model created for it, so that a removal can find the exact
        /// instance to take out of subscriber.
        /// </summary>
        private readonly IDictionary<TModel, TViewModel> map;

        public MapByReferenceCollectionObserver(
            INotifyCollectionChanged publisher
            , ICollection<TViewModel> subscriber
            , IViewModelCreator<TModel, TViewModel> creator
            , IWeakCollectionChangeEventManagerProvider manager)
        {
            this.publisher = publisher;
            this.subscriber = subscriber;
            this.creator = creator;
            this.manager = manager;
            this.map = new Dictionary<TModel, TViewModel>();
            manager.AddListener(publisher, this);
        }

        /// <summary>
        /// Takes a map supplied by the caller instead of a fresh dictionary, so entries already in
        /// it can be removed later by Remove events.
        /// </summary>
        public MapByReferenceCollectionObserver(
            INotifyCollectionChanged publisher
            , ICollection<TViewModel> subscriber
            , IViewModelCreator<TModel, TViewModel> creator
            , IWeakCollectionChangeEventManagerProvider manager
            , IDictionary<TModel, TViewModel> map)
        {
            this.map = map;
            this.publisher = publisher;
            this.subscriber = subscriber;
            this.creator = creator;
            this.manager = manager;
            manager.AddListener(publisher, this);
        }

        public void Unregister()
        {
            manager.RemoveListener(publisher, this);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            var args = (NotifyCollectionChangedEventArgs)e;

            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (TModel newPayServiceData in args.NewItems)
                    {
                        var vm = creator.Create(newPayServiceData);
                        // Indexer assignment does not throw for a model that is already mapped;
                        // the entry then points to the newest view model.
                        map[newPayServiceData] = vm;
                        subscriber.Add(vm);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (TModel removedModel in args.OldItems)
                    {
                        // Models that were never mapped are skipped.
                        if (map.ContainsKey(removedModel))
                        {
                            var viewModel = map[removedModel];
                            map.Remove(removedModel);
                            subscriber.Remove(viewModel);
                        }
                    }
                    break;
            }
            return true;
        }
    }
}
