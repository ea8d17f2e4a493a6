/*
 * Remembers, per component, the slot-connectable channel last connected to it, and hands back that
 * channel's Id on request. The map is held in memory, may be injected through the first
 * constructor, and is cleared when ClosingProjectEvent is published, so entries do not outlive the
 * open project. Get returns null both for unknown components and for stored channels that are not
 * IServiceObject.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    internal class LastConnectedConsumer : ILastConnectedConsumer
    {
        /// <summary>
        /// Keyed by the component object, so lookups rely on the key type's equality; one entry per
        /// component.
        /// </summary>
        private readonly IDictionary<IIdObject, ISlotConnectableChannel> lastConnectedConsumer;

        public LastConnectedConsumer(
            IDictionary<IIdObject, ISlotConnectableChannel> lastConnectedConsumer,
            IEventAggregator eventAggregator)
        {
            this.lastConnectedConsumer = lastConnectedConsumer;

            // The null-conditional skips the subscription when no event is returned, and then the
            // map is never cleared on close.
            eventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe(_ => OnProjectClose());
        }

        public LastConnectedConsumer(IEventAggregator eventAggregator)
            :this(new Dictionary<IIdObject, ISlotConnectableChannel>(), eventAggregator)
        {
        }

        /// <summary>
        /// A second call for the same component overwrites the earlier consumer; Add alone would
        /// throw on a duplicate key.
        /// </summary>
        public void AddOrReplace(IIdObject component, ISlotConnectableChannel consumer)
        {
            if (lastConnectedConsumer.ContainsKey(component))
            {
                lastConnectedConsumer[component] = consumer;
                return;
            }

            lastConnectedConsumer.Add(component, consumer);
        }

        public IIdObject Get(IIdObject component)
        {
            // A missing key and a stored null consumer both give null here.
            return (GetInternal(component) as IServiceObject)?.Id;
        }

        private ISlotConnectableChannel GetInternal(IIdObject component)
        {
            if (!lastConnectedConsumer.ContainsKey(component))
            {
                return null;
            }

            return lastConnectedConsumer[component];
        }

        private void OnProjectClose()
        {
            lastConnectedConsumer.Clear();
        }
    }
}
