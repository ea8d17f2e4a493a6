/*
 * Keeps an observable list of catalog item view models in step with a locatable device package
 * collection. The list is built lazily on the first read of Items: each package model goes through
 * the injected creator function. An observer registered on the source passes later change
 * notifications to the dispatcher, where HandleModelCollectionChanged adds, removes or clears view
 * models. The default collection view of the list is sorted ascending by FirmwareVersion. Lookups
 * by model use reference equality, while adds are deduplicated by PackageId.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.ViewModels
{
    public class DevicePackageViewModelCollection : IDevicePackageViewModelCollection, IWeakEventListenerHost
    {
        private readonly Func<IPackageDeviceModel, IDeviceCatalogItemViewModel> deviceCatalogItemListViewModelCreator;
        private readonly ILocatableDevicePackageCollection locatableDevicePackageCollection;
        /// <summary>
        /// Null until Items is first read.
        /// </summary>
        private SelsatiaObservableCollection<IDeviceCatalogItemViewModel> devicePackageViewModels;
        /// <summary>
        /// Host for the observer registered with Register(this) in CreateViewModelCollection.
        /// </summary>
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public DevicePackageViewModelCollection(
            Func<IPackageDeviceModel, IDeviceCatalogItemViewModel> deviceCatalogItemListViewModelCreator,
            ILocatableDevicePackageCollection locatableDevicePackageCollection)
        {
            this.locatableDevicePackageCollection = locatableDevicePackageCollection;
            this.deviceCatalogItemListViewModelCreator = deviceCatalogItemListViewModelCreator;
        }

        public SelsatiaObservableCollection<IDeviceCatalogItemViewModel> Items
        {
            get
            {
                if (devicePackageViewModels == null)
                {
                    devicePackageViewModels = this.CreateViewModelCollection(deviceCatalogItemListViewModelCreator);
                    // Reads Items again only after the field is set, so the getter returns the new
                    // list instead of recursing. The sort applies to the default view, not to the
                    // list's own order.
                    CollectionViewSource.GetDefaultView(Items).SortDescriptions.Add(new SortDescription(PropertyNameResolver.GetPropertyName<IDeviceCatalogItemViewModel>(vm => vm.FirmwareVersion), ListSortDirection.Ascending));
                }

                return devicePackageViewModels;
            }
        }

        public IDeviceCatalogItemViewModel this[IPackageDeviceModel targetCatalogItem]
        {
            get
            {
                // Matches by reference, so an equal but separate model instance yields null.
                return this.Items.FirstOrDefault(devicePackageViewModel => ReferenceEquals(devicePackageViewModel.Model, targetCatalogItem));
            }
        }

        private SelsatiaObservableCollection<IDeviceCatalogItemViewModel> CreateViewModelCollection(
            Func<IPackageDeviceModel, IDeviceCatalogItemViewModel> createDeviceCatalogItemListViewModel)
        {
            // The observer is registered before the list is built from the current contents, and
            // each change is handed to Dispatch.Action at Normal priority.
            new CollectionObserverFactory().Observe(locatableDevicePackageCollection).OnChangeDo(
                args => Dispatch.Action(() => this.HandleModelCollectionChanged(args), DispatcherPriority.Normal, true)).Register(this);

            return new SelsatiaObservableCollection<IDeviceCatalogItemViewModel>(
                locatableDevicePackageCollection.Select(createDeviceCatalogItemListViewModel));
        }

        private void HandleModelCollectionChanged(
            NotifyCollectionChangedEventArgs obj)
        {
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (var devicePackageModel in obj.NewItems.OfType<IPackageDeviceModel>())
                        {
                            // Skips a model whose PackageId already has a view model; for example,
                            // adding package 42 twice leaves one item.
                            if (this.Items.All(item => item.Model.PackageId != devicePackageModel.PackageId))
                            {
                                Items.Add(deviceCatalogItemListViewModelCreator(devicePackageModel));

                            }
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        // OldItems elements are matched by reference to each view model's Model,
                        // and unmatched ones are ignored.
                        foreach (var model in obj.OldItems)
                        {
                            var foundItem =
                                Items.FirstOrDefault(viewModel => ReferenceEquals(viewModel.Model, model));

                            if (foundItem != null)
                            {
                                Items.Remove(foundItem);
                            }
                        }
                        break;
                    }

                // Reset clears the list without rebuilding it from the source; Replace and Move
                // have no case and leave the list unchanged.
                case NotifyCollectionChangedAction.Reset:
                    {
                        Items.Clear();
                        break;
                    }
            }
        }
    }
}
