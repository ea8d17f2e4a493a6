/*
 * Keeps a view-model collection in step with the collection of discovered device models. The base
 * class watches the publisher and calls Add or Remove here, and these create or drop the matching
 * DiscoveredDeviceViewModel in the subscriber. The pool and factory are only held so they can be
 * handed to each new view model.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Interfaces.Modules.UpnpDiscoveryModule;
using Selsatia.Sollemex.Modules.UpnpDiscovery.ViewModels;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery
{
    public class DiscoveredDeviceCollectionObserver : CollectionObserverBase<IDiscoveredDeviceModel, IDiscoveredDeviceViewModel>, IDiscoveredDeviceCollectionObserver
    {
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IPropertyObserverFactory propertyObserverFactory;

        public DiscoveredDeviceCollectionObserver(IDiscoveredDeviceCollection publisher, IDiscoveredDeviceViewModelCollection subscriber, IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider, IPropertyObserverFactory propertyObserverFactory, IStatefulConnectionPool connectionPool)
            : base(publisher, subscriber, weakCollectionChangeEventManagerProvider)
        {
            this.propertyObserverFactory = propertyObserverFactory;
            this.connectionPool = connectionPool;
        }

        protected override void Add(IDiscoveredDeviceModel newObject)
        {
            // Every view model receives the same shared pool and property observer factory.
            this.Subscriber.Add(new DiscoveredDeviceViewModel(newObject, this.propertyObserverFactory, this.connectionPool));
        }

        protected override void Remove(IDiscoveredDeviceModel oldItem)
        {
            // Matches on Uid rather than object identity, and only the first match is removed.
            // When nothing matches, FirstOrDefault yields null, which Remove cannot find, so the
            // list is left unchanged.
            Subscriber.Remove(Subscriber.FirstOrDefault(vm => vm.Model.Uid.Equals(oldItem.Uid)));
        }
    }
}
