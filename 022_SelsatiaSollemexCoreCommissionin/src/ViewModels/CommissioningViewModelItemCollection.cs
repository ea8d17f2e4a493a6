/*
 * Exposes the commissioning item view models as an observable collection kept in sync with all
 * physical devices, with one view model created asynchronously per device and matched by Id. The
 * synced collection is built lazily and rebuilt on each opened-project event, and closing a
 * project disposes it only if it was ever built. Subscribers to CollectionChanged are also
 * remembered in a field, so each new collection gets them attached and they receive a Reset when a
 * project opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using log4net;
using Microsoft.Practices.ServiceLocation;
using Prism.Events;
using ClosingProjectEvent = Selsatia.Sollemex.Core.Contracts.Projects.ClosingProjectEvent;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using ClosingProjectEventArgs = Selsatia.Sollemex.Core.Contracts.Projects.ClosingProjectEventArgs;

#pragma warning disable 1591

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels
{
    internal class CommissioningViewModelItemCollection : IObservableCollection<ICommissioningItemViewModel>
    {
        private readonly IViewModelCreatorAsync<IPhysicalDeviceModel, ICommissioningItemViewModel>
            createCommissioningOperationViewModel;

        private readonly IDevicesCollectionProvider allDevices;

        /// <summary>
        /// Replaced by Init on every project open; the Lazy defers building the synced collection,
        /// and with it the view model creation, until first use.
        /// </summary>
        private Lazy<SelsatiaSyncedObservableCollectionAsync<IPhysicalDeviceModel, ICommissioningItemViewModel, IIdObject>> items;

        /// <summary>
        /// Remembers all CollectionChanged subscribers so that Init can attach them to a collection
        /// created later.
        /// </summary>
        private NotifyCollectionChangedEventHandler collectionChanged;

        public CommissioningViewModelItemCollection(
            IViewModelCreatorAsync<IPhysicalDeviceModel, ICommissioningItemViewModel> createCommissioningOperationViewModel,
            IDevicesCollectionProvider allDevices,
            IEventAggregator eventAggregator)
        {
            this.createCommissioningOperationViewModel = createCommissioningOperationViewModel;
            this.allDevices = allDevices;
            var openedProjectEvent = eventAggregator.GetEvent<OpenedProjectEvent>();
            // Uses the constructing thread's context when present; otherwise a plain
            // SynchronizationContext, which posts handlers to the thread pool.
            openedProjectEvent.SynchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
            openedProjectEvent.Subscribe(OnOpenProject);
            var closingProjectEvent = eventAggregator.GetEvent<ClosingProjectEvent>();
            closingProjectEvent.SynchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
            closingProjectEvent.Subscribe(OnClosingProject);
            // Init runs here so that items is never null before any enumeration or subscription.
            Init();
        }
        
        /// <summary>
        /// Handlers attach to whatever collection is current at subscription time. Attaching forces
        /// creation, and the handlers carry over when a later project open replaces it.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                items.Value.CollectionChanged += value;
                collectionChanged += value;
            }
            remove
            {
                items.Value.CollectionChanged -= value;
                collectionChanged -= value;
            }
        }

        /// <summary>
        /// Enumerating forces creation of the current synced collection.
        /// </summary>
        public IEnumerator<ICommissioningItemViewModel> GetEnumerator()
        {
            return items.Value.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        
        private void OnOpenProject(OpenProjectEventArgs obj)
        {
            Init();
            // The Reset tells subscribers to re-read the collection, since the old instance was
            // replaced.
            collectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void Init()
        {

            items = new Lazy<SelsatiaSyncedObservableCollectionAsync<IPhysicalDeviceModel, ICommissioningItemViewModel, IIdObject>>(() =>
            {
                var collection = new SelsatiaSyncedObservableCollectionAsync<IPhysicalDeviceModel, ICommissioningItemViewModel, IIdObject>(
                    viewModel => viewModel.Id,
                    item => item.Id,
                    createCommissioningOperationViewModel.CreateAsync,
                    allDevices.GetAllPhysicalDevices());
                // Handlers added before creation are attached here; those added afterwards go to
                // both the field and the created collection.
                if (collectionChanged != null)
                {
                    collection.CollectionChanged += collectionChanged;
                }
                return collection;
            });
        }
        
        private void OnClosingProject(ClosingProjectEventArgs obj)
        {
            // Checking IsValueCreated avoids building a collection only to dispose it.
            if (items.IsValueCreated)
            {
                items.Value.Dispose();
            }
        }
    }
}
