namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.DeviceDataPoints {
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using Channels.Interfaces;
    using Contracts.DataPoints;

    /// <summary>
    /// Provides a synchronizer mechanism for the FlatList.
    /// </summary>
    public interface IFlatListSynchronizer : IDisposable {
        /// <summary>
        /// Registers the notification source to obtain notifications based on several actions related to the channel collection.
        /// Provides a fluent interface to register the wanted callbacks.
        /// </summary>
        /// <param name="channelCollection">The notification source.</param>
        IFlatListSynchronizer ObserveChannelCollection(INotifyCollectionChanged channelCollection);

        /// <summary>
        /// Registers an action that adds channels to the collection.
        /// </summary>
        /// <param name="addDataPointsFromChannel">The action to be called when a channel has to be added.</param>
        IFlatListSynchronizer OnAddChannel(Action<IEnumerable<IChannelModel>> addDataPointsFromChannel);

        /// <summary>
        /// Registers an action that removes channels from the collection.
        /// </summary>
        /// <param name="removeChannels">The action to be called when a channel has to be removed.</param>
        FlatListSynchronizer OnRemoveChannel(Action<IEnumerable<IChannelModel>> removeChannels);

        /// <summary>
        /// Registers the notification source to obtain notifications based on several actions related to the data point collection.
        /// Provides a fluent interface to register the wanted callbacks.
        /// </summary>
        /// <param name="dataPoints">The notification source.</param>
        IFlatListSynchronizer ObserveDataPointModelCollection(INotifyCollectionChanged dataPoints);

        /// <summary>
        /// Registers an action that adds a data point to the collection.
        /// </summary>
        /// <param name="addNewItems">The callback that is called when new data point dependencies are added to the repository.</param>
        IFlatListSynchronizer OnAddDataPoint(Action<IEnumerable<IDataPointModel>> addNewItems);

        /// <summary>
        /// Registers an action that removes data points from the collection.
        /// </summary>
        /// <param name="removeDataPoints">The callback that is called when data point dependencies are removed from the repository.</param>
        IFlatListSynchronizer OnRemoveDataPoint(Action<IEnumerable<IDataPointModel>> removeDataPoints);

        /// <summary>
        /// Registers an action that clears the data point collection.
        /// </summary>
        /// <param name="removeViewModels">The callback that is called when the data point collection is cleared.</param>
        void OnClearDataPointCollection(Action removeViewModels);
    }
}
