/*
 * Wraps a device package model collection in a lazily built observable collection of catalog item
 * view models and keeps the two in step. The first read of Items creates one view model per
 * current model through the injected creator, registers a collection observer on the model
 * collection and adds a default ascending FirmwareVersion sort to the default collection view.
 * Later Add, Remove and Reset notifications from the models go through Dispatch.Action and are
 * then applied to Items. View models are matched to models by reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.ViewModels
{
    /// <summary>
    /// This is the view model for a <see cref="IDevicePackageCollectionQueryContained{TContainedModel}"/>.
    /// The view models wrap a <see cref="IDevicePackageCollectionQueryContained{TContainedModel}"/> in a observable collection with view models.
    /// </summary>
    public class DevicePackageViewModelCollection<TModelCollection> : IDevicePackageViewModelCollection, IWeakEventListenerHost
        where TModelCollection : IDevicePackageCollectionQueryContained<IPackageDeviceModel>
    {
        /// <summary>
        /// Builds one view model per package device model, both for the initial snapshot and for
        /// each model added later.
        /// </summary>
        private readonly Func<IPackageDeviceModel, IDeviceCatalogItemViewModel> deviceCatalogItemListViewModelCreator;

        private readonly TModelCollection devicePackageCollection;

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        /// <summary>
        /// Stays null until Items is first read, then is built once and updated only through
        /// HandleModelCollectionChanged.
        /// </summary>
        private SelsatiaObservableCollection<IDeviceCatalogItemViewModel> devicePackageViewModels;

        public DevicePackageViewModelCollection(Func<IPackageDeviceModel, IDeviceCatalogItemViewModel> deviceCatalogItemListViewModelCreator, TModelCollection devicePackageCollection)
        {
            this.devicePackageCollection = devicePackageCollection;
            this.deviceCatalogItemListViewModelCreator = deviceCatalogItemListViewModelCreator;
        }

        public SelsatiaObservableCollection<IDeviceCatalogItemViewModel> Items
        {
            get
            {
                if(devicePackageViewModels == null)
                {
                    // The field is assigned before GetDefaultView(Items) re-enters this getter, so
                    // the nested call returns the new collection instead of recursing. The
                    // FirmwareVersion sort is therefore added only once, at creation.
                    devicePackageViewModels = CreateViewModelCollection(deviceCatalogItemListViewModelCreator);
                    // Inject default sorting.
                    CollectionViewSource.GetDefaultView(Items).SortDescriptions.Add(new SortDescription(PropertyNameResolver.GetPropertyName<IDeviceCatalogItemViewModel>(vm => vm.FirmwareVersion), ListSortDirection.Ascending));
                }
                return devicePackageViewModels;
            }
        }

        /// <inheritdoc />
        public IDeviceCatalogItemViewModel this[IPackageDeviceModel targetCatalogItem] => Items.FirstOrDefault(devicePackageViewModel => ReferenceEquals(devicePackageViewModel.Model, targetCatalogItem));

        private SelsatiaObservableCollection<IDeviceCatalogItemViewModel> CreateViewModelCollection(Func<IPackageDeviceModel, IDeviceCatalogItemViewModel> createDeviceCatalogItemListViewModel)
        {
            // The observer is registered before the snapshot below is taken. Each change
            // notification is passed to Dispatch.Action at Normal priority before it touches
            // Items.
            new CollectionObserverFactory()
                .Observe(devicePackageCollection)
                .OnChangeDo(args => Dispatch.Action(() => HandleModelCollectionChanged(args), DispatcherPriority.Normal, true))
                .Register(this);

            return new SelsatiaObservableCollection<IDeviceCatalogItemViewModel>(devicePackageCollection.Select(createDeviceCatalogItemListViewModel));
        }

        private void HandleModelCollectionChanged(NotifyCollectionChangedEventArgs obj)
        {
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A new model whose PackageId already appears among the view models is
                    // skipped, so two notifications for the same package produce a single entry.
                    obj.NewItems.OfType<IPackageDeviceModel>()
                        .Where(newItem => Items.All(item => item.Model.PackageId != newItem.PackageId)) // Guard: PackageId must be unique.
                        .ForEach(newItem => Items.Add(deviceCatalogItemListViewModelCreator(newItem)));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removed models are looked up by reference, not by PackageId.
                    obj.OldItems.OfType<IPackageDeviceModel>().ForEach(RemoveSingleItem);
                    break;
                // Reset empties Items. Any other action, such as Move or Replace, leaves Items
                // unchanged.
                case NotifyCollectionChangedAction.Reset:
                    Items.Clear();
                    break;
            }
        }

        private void RemoveSingleItem(IPackageDeviceModel oldItem)
        {
            var deviceViewModel = Items.FirstOrDefault(viewModel => ReferenceEquals(viewModel.Model, oldItem));
            if (deviceViewModel != null)
            {
                // The view model is collapsed before it is taken out of the list.
                deviceViewModel.IsExpanded = false;
                Items.Remove(deviceViewModel);
            }
        }
    }
}
