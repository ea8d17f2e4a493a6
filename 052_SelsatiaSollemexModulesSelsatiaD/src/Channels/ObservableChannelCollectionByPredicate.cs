/*
 * Keeps an observable list of the channels that pass a predicate, gathered from the sub-devices of
 * every physical device. The constructor fills the list from a snapshot and registers an observer
 * on that snapshot's physical-device collection. Each change to that device collection builds a
 * fresh snapshot, appends channels that are new, removes channels that are gone, and then
 * re-registers the observer on the new snapshot's devices. Closing a project empties the list
 * without raising change events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Channels;
using Selsatia.Sollemex.Universal.Collections;
using log4net;
using Prism.Events;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Channels
{
    public class ObservableChannelCollectionByPredicate : SelsatiaObservableCollection<IChannelModel>, IObservableChannelCollectionByPredicate
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ObservableChannelCollectionByPredicate));

        private readonly Predicate<IChannelModel> channelPredicate;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IChannelService channelService;

        /// <summary>
        /// The base list is filled before any field is assigned, so the static CreateCollection
        /// overloads take every input as an argument instead of reading fields.
        /// </summary>
        public ObservableChannelCollectionByPredicate(Predicate<IChannelModel> channelPredicate,
            IDevicesCollectionProvider devicesCollectionProvider, IChannelService channelService,
            IEventAggregator eventAggregator)
            :base(CreateCollection(channelPredicate,devicesCollectionProvider,channelService))
        {
           
            this.channelPredicate = channelPredicate;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.channelService = channelService;

            // This only clears the items; the device observer stays registered and will refill the
            // list on the next device change.
            eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(args => ClearWithoutEventing());

            UpdateObserver();
        }

        private static ObservableCollection<IChannelModel> CreateCollection(Predicate<IChannelModel> channelPredicate,
            IDevicesCollectionProvider devicesCollectionProvider, IChannelService channelService)
        {
            return CreateCollection(new ChannelRelatedObjectCollection(devicesCollectionProvider, channelService, channelPredicate));
        }

        private static ObservableCollection<IChannelModel> CreateCollection(ChannelRelatedObjectCollection channelRelatedObjectCollection)
        {
            return new SelsatiaObservableCollection<IChannelModel>(channelRelatedObjectCollection.Channels);
        }

        private void UpdateObserver(ChannelRelatedObjectCollection channelRelatedObjectCollection = null)
        {
            // Listeners from earlier registrations are disposed before the new one is registered.
            WeakEventListenerCollection.DisposeItemsAndClear();

            if (channelRelatedObjectCollection == null)
            {
                 channelRelatedObjectCollection = new ChannelRelatedObjectCollection(devicesCollectionProvider, channelService, channelPredicate);
            }

            // The observer watches the Devices collection of this particular snapshot, which is
            // why UpdateCollection passes in the snapshot it has just matched against.
            new CollectionObserverFactory().Observe(channelRelatedObjectCollection.Devices)
                .OnChangeDo(UpdateCollection).Register(this);
        }

        /// <summary>
        /// The event arguments are ignored and the whole channel set is recomputed. Channels are
        /// added before stale ones are removed.
        /// </summary>
        private void UpdateCollection(System.Collections.Specialized.NotifyCollectionChangedEventArgs obj)
        {
            var channelRelatedObjectCollection = new ChannelRelatedObjectCollection(devicesCollectionProvider, channelService, channelPredicate);
            var updatedCollection = CreateCollection(channelRelatedObjectCollection);
            AddChannels(updatedCollection);
            RemoveChannels(updatedCollection);
            UpdateObserver(channelRelatedObjectCollection);
        }

        private void AddChannels(IEnumerable<IChannelModel> updatedReferences)
        {
            // With the current items as the minor collection, this yields the snapshot channels
            // not yet present, and they are appended in snapshot order.
            AddRange(MissingChanneRefs(this.ToArray(), updatedReferences.ToArray()));
        }

        private void RemoveChannels(IEnumerable<IChannelModel> updatedReferences)
        {
            // Swapping the arguments yields the current items that are absent from the snapshot.
            // Both sides are copied to arrays first, so removing items does not alter the sequence
            // being enumerated.
            foreach (var channel in MissingChanneRefs(updatedReferences.ToArray(), this.ToArray()))
            {
                if (!Remove(channel))
                {
                    Log.Error($"The Channel {channel.Id.Id} could not be removed from observable channel collection.");
                }
            }
        }

        /// <summary>
        /// Yields the items of the greater array that are not found in the minor array by Contains.
        /// Order and duplicates are kept, so minor {A,B} and greater {B,C,C} yield C, C.
        /// </summary>
        private IEnumerable<IChannelModel> MissingChanneRefs(IChannelModel[] minorCollection, IChannelModel[] greaterCollection)
        {
            foreach (var channel in greaterCollection)
            {
                if (!minorCollection.Contains(channel))
                {
                    yield return channel;
                }
            }
        }

        private class ChannelRelatedObjectCollection
        {
            public ChannelRelatedObjectCollection(IDevicesCollectionProvider devicesCollectionProvider, IChannelService channelService, Predicate<IChannelModel> channelPredicate)
            {
                Devices = devicesCollectionProvider.GetAllPhysicalDevices();

                // A null sub-device result counts as none, and ToArray fixes the sub-device list
                // when the snapshot is built.
                var subDevices = Devices.SelectMany(device => devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device) ?? new ISubDeviceModel[0]).ToArray();
                // Channels is lazy, so GetChannels and the predicate run again every time it is
                // enumerated.
                Channels= subDevices.SelectMany(subDevice => channelService.GetChannels(subDevice).Where(channel => channelPredicate.Invoke(channel)));
            }

            public IObservableCollection<IPhysicalDeviceModel> Devices { get; }
            public IEnumerable<IChannelModel> Channels { get; }
        }
    }
}
