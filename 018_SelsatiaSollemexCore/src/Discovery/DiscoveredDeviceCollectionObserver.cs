/*
 * Keeps a collection of discovered-device view models in step with a collection of
 * discovered-device models. The base class is given the model collection as publisher and the
 * view-model collection as subscriber, and it hands added or removed models to the Add and Remove
 * overrides. Add wraps each new model in a view model through the injected creator. Remove finds
 * existing view models by their model's Uid.
 */
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Interfaces.Modules.UpnpDiscoveryModule;
using Selsatia.Sollemex.Universal.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Discovery
{
    /// <summary>
    /// Observe discovered device model collection and add/remove discovered device view models.
    /// </summary>
    public class DiscoveredDeviceCollectionObserver : CollectionObserverBase<IDiscoveredDeviceModel, IDiscoveredDeviceViewModel>, IDiscoveredDeviceCollectionObserver
    {
        /// <summary>
        /// Builds one view model from one model; used by Add for each incoming item.
        /// </summary>
        private readonly Func<IDiscoveredDeviceModel, IDiscoveredDeviceViewModel> viewModelCreator;

        public DiscoveredDeviceCollectionObserver(IDiscoveredDeviceCollection publisher, IDiscoveredDeviceViewModelCollection subscriber,
            Universal.Interfaces.Helper.IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider, Func<IDiscoveredDeviceModel, IDiscoveredDeviceViewModel> viewModelCreator) 
            : base(publisher, subscriber, weakCollectionChangeEventManagerProvider)
        {
            this.viewModelCreator = viewModelCreator;
        }

        protected override void Remove(IEnumerable<IDiscoveredDeviceModel> oldItems)
        {
            // Matches by Uid equality, not by reference, so a view model is dropped when any old
            // model has an equal Uid; ToList finishes the query before RemoveRange changes the
            // subscriber it reads.
            var deviceViewModelsToRemove = Subscriber.Where(s => oldItems.Any(o => o.Uid.Equals(s.Model.Uid))).ToList();
            RemoveRange(deviceViewModelsToRemove);
        }

        protected override void Add(IEnumerable<IDiscoveredDeviceModel> newItems)
        {
            // ToList calls the creator once per new model before AddRange runs.
            var deviceViewModelsToAdd = newItems.Select(viewModelCreator).ToList();
            AddRange(deviceViewModelsToAdd);
        }
    }
}
