namespace Selsatia.Sollemex.Core.Ui.ViewModels
{
    using System;
    using System.Collections.Specialized;
    using System.Linq;
    using global::Selsatia.Sollemex.Core;
    using Universal.Collections;
    using ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints;

    /// <summary>
    /// An instance of this class is responsible for synchronizing a flat list of data points
    /// with changes of the collections of data points within the view models of components.
    /// The synchronizer itself is stateful. 
    /// If the state changes call OnAdd, OnRemove or OnClear again to set new handlers.
    /// </summary>
    public class FlatListSynchronizer : IFlatListSynchronizer
    {
        private readonly CollectionObserverFactory factory;
        private readonly IWeakEventListenerHost weakEventHost;
        private Action<System.Collections.Generic.IEnumerable<IServiceObject>> addDataPointsFromComponent;
        private Action<System.Collections.Generic.IEnumerable<IServiceObject>> removeDataPointsFromComponent;
        private Action clearComponentDataPoints;

        public FlatListSynchronizer(IWeakEventListenerHost weakEventHost)
        {
            this.weakEventHost = weakEventHost;
            this.factory = new CollectionObserverFactory();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Observe collection for changes
        /// </summary>
        /// <param name="collection">The collection to observe.</param>
        public IFlatListSynchronizer ObserveCollection(IObservableCollection<IServiceObject> collection)
        {
            // The observer is registered with the weak event host, so the synchronizer does not
            // keep the collection alive.
            this.factory.Observe(collection)
                .OnChangeDo(this.HandleComponentCollectionChanged)
                .Register(this.weakEventHost);
            return this;
        }

        public IFlatListSynchronizer OnAdd(Action<System.Collections.Generic.IEnumerable<IServiceObject>> add)
        {
            this.addDataPointsFromComponent = add;
            return this;
        }

        public IFlatListSynchronizer OnRemove(Action<System.Collections.Generic.IEnumerable<IServiceObject>> remove)
        {
            this.removeDataPointsFromComponent = remove;
            return this;
        }

        public void OnClear(Action clearComponent)
        {
            this.clearComponentDataPoints = clearComponent;
        }

        private void HandleComponentCollectionChanged(NotifyCollectionChangedEventArgs obj)
        {
            // Move and Replace actions are ignored, so the flat list is not updated for them.
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.addDataPointsFromComponent(obj.NewItems.Cast<IServiceObject>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.removeDataPointsFromComponent(obj.OldItems.Cast<IServiceObject>());
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.clearComponentDataPoints();
                    break;
            }
        }
    }
}
