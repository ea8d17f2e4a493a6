using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Core.Channels.Interfaces;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Helper;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.DeviceDataPoints
{
    /// <summary>
    /// Klasa synchronizująca listę obserwowaną z kolekcjami monitorowanymi. Dokonuje czyszczenia oraz dodwania na liście
    /// </summary>
    public class FlatListSynchronizer : IFlatListSynchronizer
    {
        /// <summary>
        /// Subscriptions go through weak handlers tied to weakEventHost, so observing does not keep
        /// the host alive.
        /// </summary>
        private readonly WeakCollectionChangedHandlerSymbiosisFactory factory;
        private readonly IWeakEventListenerHost weakEventHost;

        private Action<IEnumerable<IDataPointModel>> addNewItems;
        private Action<IEnumerable<IChannelModel>> addDataPointsFromChannel;

        private Action<IEnumerable<IDataPointModel>> removeDataPoints;
        private Action<IEnumerable<IChannelModel>> removeDataPointsFromChannels;
        private Action removeAllDataPointModels;
        private Action clearChannelDataPoints;

        /// <summary>
        /// Only blocks further registration; subscriptions already made keep calling the handlers.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public FlatListSynchronizer(IWeakEventListenerHost weakEventHost)
        {
            this.weakEventHost = weakEventHost;
            factory = new WeakCollectionChangedHandlerSymbiosisFactory();
        }

        /// <summary>
        /// Oznacza instancję jako zwolnioną, dalsza rejestracja nie jest możliwa
        /// </summary>
        public void Dispose()
        {
            disposed = true;
        }

        /// <summary>
        /// Rejestracja kolekcji kanałów
        /// </summary>
        public IFlatListSynchronizer ObserveChannelCollection(INotifyCollectionChanged channelCollection)
        {
            if (disposed)
                throw new ObjectDisposedException("FlatListSynchronizer", "Instances can not be reused");

            // Each call adds a new subscription; observing the same collection twice makes every
            // change handled twice.
            factory.Observe(channelCollection)
                .OnChangeDo(HandleChannelCollectionChanged)
                .CreateSymbiosis(weakEventHost);

            return this;
        }

        /// <summary>
        /// Rejestracja kolekcji z punktami danych pochodzącymi z urządzenia
        /// </summary>
        public IFlatListSynchronizer ObserveDataPointModelCollection(INotifyCollectionChanged dataPoints)
        {
            if (disposed)
                throw new ObjectDisposedException("FlatListSynchronizer", "Instances can not be reused");

            factory.Observe(dataPoints)
                .OnChangeDo(HandleDataPointCollectionChanged)
                .CreateSymbiosis(weakEventHost);

            return this;
        }

        /// <summary>
        /// Metoda wywoływana w przypadku dodania kanału 
        /// </summary>
        /// <param name="addDataPointsFromChannel">Akcja wywoływana dla dodanych kanałów</param>
        public IFlatListSynchronizer OnAddChannel(Action<IEnumerable<IChannelModel>> addDataPointsFromChannel)
        {
            if (disposed)
                throw new ObjectDisposedException("FlatListSynchronizer", "Instances can not be reused");

            this.addDataPointsFromChannel = addDataPointsFromChannel;

            return this;
        }

        /// <summary>
        /// Metoda wywoływana w przypadku usunięcia kanału
        /// </summary>
        /// <param name="removeChannels">Akcja wywoływana dla usuniętych kanałów</param>
        public FlatListSynchronizer OnRemoveChannel(Action<IEnumerable<IChannelModel>> removeChannels)
        {
            if (disposed)
                throw new ObjectDisposedException("FlatListSynchronizer", "Instances can not be reused");

            removeDataPointsFromChannels = removeChannels;

            return this;
        }

        /// <summary>
        /// Metoda wywoływana w przypadku dodania punktu danych
        /// </summary>
        /// <param name="addNewItems">Akcja wywoływana dla dodanych punktów danych</param>
        public IFlatListSynchronizer OnAddDataPoint(Action<IEnumerable<IDataPointModel>> addNewItems)
        {
            if (disposed)
                throw new ObjectDisposedException("FlatListSynchronizer", "Instances can not be reused");

            this.addNewItems = addNewItems;
            return this;
        }

        /// <summary>
        /// Metoda wywoływana w przypadku usunięcia punktu danych 
        /// </summary>
        /// <param name="removeDataPoints">Akcja wywoływana dla usuniętych punktów danych</param>
        public IFlatListSynchronizer OnRemoveDataPoint(Action<IEnumerable<IDataPointModel>> removeDataPoints)
        {
            if (disposed)
                throw new ObjectDisposedException("FlatListSynchronizer", "Instances can not be reused");

            this.removeDataPoints = removeDataPoints;

            return this;
        }

        /// <summary>
        /// Metoda wywoływana w przypadku wyczyszczenia kolekcji punktów danych
        /// </summary>
        /// <param name="removeDataPointsFromItsCollection">Akcja czyszcząca punkty danych</param>
        public void OnClearDataPointCollection(Action removeDataPointsFromItsCollection)
        {
            if (disposed)
                throw new ObjectDisposedException("FlatListSynchronizer", "Instances can not be reused");

            removeAllDataPointModels = removeDataPointsFromItsCollection;
        }

        /// <summary>
        /// Metoda wywoływana w przypadku wyczyszczenia kolekcji kanałów
        /// </summary>
        /// <param name="clearChannelDataPoints">Akcja czyszcząca punkty danych kanałów</param>
        public void OnClearChannelCollection(Action clearChannelDataPoints)
        {
            if (disposed)
                throw new ObjectDisposedException("FlatListSynchronizer", "Instances can not be reused");

            this.clearChannelDataPoints = clearChannelDataPoints;
        }

        /// <summary>
        /// Manipuluje zmianami kolekcji kanałów
        /// </summary>
        private void HandleChannelCollectionChanged(NotifyCollectionChangedEventArgs obj)
        {
            // Replace and Move are ignored, so items swapped in by a Replace are not added to or
            // removed from the flat list.
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Throws NullReferenceException if OnAddChannel was not registered before the
                    // first channel is added.
                    addDataPointsFromChannel.Invoke(obj.NewItems.Cast<IChannelModel>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    removeDataPointsFromChannels.Invoke(obj.OldItems.Cast<IChannelModel>());
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset carries no OldItems, so the callback must clear channel data points
                    // without knowing which channels were removed.
                    clearChannelDataPoints.Invoke();                    
                    break;
            }
        }

        /// <summary>
        /// Manipuluje zmianami kolekcji punktów danych
        /// </summary>
        private void HandleDataPointCollectionChanged(NotifyCollectionChangedEventArgs obj)
        {
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Every handler registered with On... must be set before the matching change
                    // arrives; a missing one throws here.
                    addNewItems.Invoke(obj.NewItems.Cast<IDataPointModel>());                    
                    break;
                case NotifyCollectionChangedAction.Remove:
                    removeDataPoints.Invoke(obj.OldItems.Cast<IDataPointModel>());
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset is raised when the data point collection is cleared; the callback
                    // removes all of them.
                    removeAllDataPointModels.Invoke();
                    break;
            }
        }
    }
}
