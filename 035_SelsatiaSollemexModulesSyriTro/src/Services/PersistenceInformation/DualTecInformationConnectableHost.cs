/*
 * Keeps DualTec information objects in step with an observable collection of channel connectors.
 * Each added connector that passes the filter is wrapped by the factory, which always gets the
 * same mapping array, and is stored as "found". If the connector is a channel model, its Enabled
 * property is watched, and the entry moves into or out of the "active" set as Enabled changes.
 * Removing a connector or resetting the source collection drops the connector's entries from both
 * sets. Lookups check the active set before the found set.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Services.PersistenceInformation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using log4net;
    using Contracts.Mapping;
    using Contracts.Services.PersistenceInformation;
    using Core.Contracts;
    using Universal.Collections;
    using Universal.Extensions;
    using Universal.Helper;
    using Universal.Logging;

    public abstract class DualTecInformationConnectableHost : IDualTecInformationConnectableHost, IWeakEventListenerHost
    {
        private readonly Func<IChannelConnectorConnectable, IDualTecInformationConnectable> createChannel;
        private readonly Predicate<IChannelConnectorConnectable> filter;
        private readonly SelsatiaObservableCollection<IDualTecInformationConnectable> foundConnectables;
        /// <summary>
        /// Holds only entries that are also in foundConnectables, because UpdateChannel adds only
        /// entries it found there.
        /// </summary>
        private readonly SelsatiaObservableCollection<IDualTecInformationConnectable> activeConnectables;

        protected DualTecInformationConnectableHost(Func<IChannelConnectorConnectable, IPackageDualTecMapping[], IDualTecInformationConnectable> createChannel, IPackageDualTecMapping[] mappings, IObservableCollection<IChannelConnectorConnectable> connectablesCollection, Predicate<IChannelConnectorConnectable> filter)
        {
            foundConnectables = new SelsatiaObservableCollection<IDualTecInformationConnectable>();
            activeConnectables = new SelsatiaObservableCollection<IDualTecInformationConnectable>();
            // Binds the shared mapping array now, so later code only passes the connector.
            this.createChannel = (connectable) => createChannel(connectable, mappings);
            this.filter = filter;

            // Registers for source changes before adding the existing items.
            new CollectionObserverFactory().Observe(connectablesCollection).OnChangeDo(UpdateConnectables)
                                           .Register(this);

            // Seeds the host with the connectors already in the source collection.
            connectablesCollection.ForEach(AddConnectable);
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public virtual bool TryGetConnectableInformation(IChannelConnectorConnectable connectable, out IDualTecInformationConnectable information)
        {
            // Matches entries by the wrapped connector's Equals. Returns false with a null result
            // when the connector is not tracked.
            information = activeConnectables.FirstOrDefault(entry => entry.ChannelInformation.Connectable.Equals(connectable)) ??
                          foundConnectables.FirstOrDefault(entry => entry.ChannelInformation.Connectable.Equals(connectable));

            return information != null;
        }

        private void UpdateConnectables(NotifyCollectionChangedEventArgs eventArgs)
        {
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    eventArgs.NewItems.OfType<IChannelConnectorConnectable>().ForEach(AddConnectable);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    eventArgs.OldItems.OfType<IChannelConnectorConnectable>().ForEach(RemoveConnectable);
                    break;

                // A reset carries no OldItems, so every tracked channel is dropped.
                case NotifyCollectionChangedAction.Reset:
                    // ToList takes a snapshot, because RemoveConnectable removes items from
                    // foundConnectables while the loop runs.
                    foundConnectables.Select(entry => entry.ChannelInformation.Connectable).OfType<IChannelConnectorConnectable>().ToList().ForEach(RemoveConnectable);
                    break;

                // Replace and Move fall through here and change nothing.
                default:
                    Log.Debug($"Operation \"{eventArgs.Action}\" is not supported.");
                    break;
            }
        }

        private void AddConnectable(IChannelConnectorConnectable connectorConnectable)
        {
            // Connectors rejected by the filter are neither wrapped nor watched. A factory result
            // of null is also ignored.
            if (filter(connectorConnectable))
            {
                var connectable = createChannel(connectorConnectable);

                if (connectable != null)
                {
                    foundConnectables.Add(connectable);

                    if (connectorConnectable is IChannelModel channelModel)
                    {
                        // Only channel models can become active. Other connectors stay in the
                        // found set only.
                        PropertyObserverFactory.CreateStatic(channelModel, nameof(channelModel.Enabled), UpdateChannel, true)
                                               .Register(this);
                    }
                }
            }
        }

        private void RemoveConnectable(IChannelConnectorConnectable connectorConnectable)
        {
            // Connectors that were never added are ignored.
            var connectable = foundConnectables.FirstOrDefault(entry => entry.ChannelInformation.Connectable.Equals(connectorConnectable));

            if (connectable != null)
            {
                foundConnectables.Remove(connectable);

                WeakEventListenerCollection.RemovePublisher(connectable);

                var activeConnectable = activeConnectables.FirstOrDefault(entry => entry.ChannelInformation.Connectable.Equals(connectorConnectable));

                if (activeConnectable != null)
                {
                    // Removing the active entry keeps the active set a subset of the found set.
                    activeConnectables.Remove(activeConnectable);
                }
            }
        }

        private void UpdateChannel(IChannelModel channelModel)
        {
            var connectable = foundConnectables.FirstOrDefault(entry => entry.ChannelInformation.Connectable.Equals(channelModel));

            if (connectable != null)
            {
                // The Contains checks stop repeated notifications with the same Enabled value from
                // adding or removing an entry twice.
                if (channelModel.Enabled && !activeConnectables.Contains(connectable))
                {
                    activeConnectables.Add(connectable);
                }
                else if (!channelModel.Enabled && activeConnectables.Contains(connectable))
                {
                    activeConnectables.Remove(connectable);
                }
            }
        }

        #region Fields
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DualTecInformationConnectableHost));
        #endregion
    }
}
