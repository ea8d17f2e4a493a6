/*
 * Exposes the assistant's device and function catalogs, each as a sorted and filtered WPF default
 * view, and forwards three commands from a lazily resolved library view model. Both catalogs come
 * from the catalog collection registered under "AssistantCatalog". Sorting and filtering are
 * attached the first time each catalog property is read. The top-level filter keeps visible
 * grouping items only, and on the way it installs a child filter that hides certain live devices
 * inside each group. Default views are shared per collection, so these settings reach every
 * binding to the same collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer
{
    internal class AssistantComponentAndConsumerLibraryViewModelAdapter : IAssistantComponentAndConsumerLibraryViewModelAdapter
    {
        private readonly Lazy<IAssistantComponentAndConsumerLibraryViewModel> deviceItemsViewModel;

        private readonly Lazy<IObservableCollection<ICatalogItemViewModel>> functionCatalogItems;

        private readonly Lazy<IObservableCollection<ICatalogItemViewModel>> deviceCatalogItems;

        public AssistantComponentAndConsumerLibraryViewModelAdapter(Lazy<IAssistantComponentAndConsumerLibraryViewModel> deviceLibrary,
            IIndex<string, IDeviceCatalogViewModelCollection> namedCatalogViewModelCollection)
        {
            this.deviceItemsViewModel = deviceLibrary;
            // The keyed collection is looked up at construction, but CatalogItems and
            // FunctionCatalogItems are read only inside the Lazy factories.
            var deviceCatalogViewModelCollection = namedCatalogViewModelCollection["AssistantCatalog"];
            this.deviceCatalogItems = new Lazy<IObservableCollection<ICatalogItemViewModel>>(() =>
            {
                return AttachFilter(deviceCatalogViewModelCollection.CatalogItems);
            });

            this.functionCatalogItems = new Lazy<IObservableCollection<ICatalogItemViewModel>>(() =>
            {
                return AttachFilter(deviceCatalogViewModelCollection.FunctionCatalogItems);
            });
        }

        public IAssistantComponentAndConsumerLibraryViewModel DeviceItemsViewModel
        {
            get
            {
                return deviceItemsViewModel.Value;
            }
        }
        public ICommand CreateDeviceWithEnterOrDoubleClickCommand
        {
            get
            {
                return DeviceItemsViewModel.CreateDeviceWithEnterOrDoubleClickCommand;
            }
        }
        public ICommand AddGhostCommand
        {
            get
            {
                return DeviceItemsViewModel.AddGhostCommand;
            }
        }
        public ICommand RemoveGhostCommand
        {
            get
            {
                return DeviceItemsViewModel.RemoveGhostCommand;
            }
        }
        public IObservableCollection<ICatalogItemViewModel> FunctionCatalogItems
        {
            get
            {
                return functionCatalogItems.Value;
            }
        }

        public IObservableCollection<ICatalogItemViewModel> DeviceCatalogItems
        {
            get
            {
                return deviceCatalogItems.Value;
            }
        }

        /// <summary>
        /// Anything that is not a grouping item is hidden. Each time a group is evaluated, the
        /// child filter is assigned again to its children's default view, and then the group's own
        /// IsVisible decides whether the group shows.
        /// </summary>
        private static bool FilterGroups(object obj)
        {
            if (obj is ICatalogGroupingItemViewModel catalogGrouping)
            {
                CollectionViewSource.GetDefaultView(catalogGrouping.Children).Filter = FilterCentralDevices;
                return catalogGrouping.IsVisible;
            }
            return false;
        }

        /// <summary>
        /// Hidden items and objects that are not catalog items fail. A visible item passes unless
        /// it is a plain catalog entry for a Live device offering CallReceiver, and such a device
        /// passes only if it also offers NumericalInput.
        /// </summary>
        private static bool FilterCentralDevices(object obj)
        {
            if (obj is ICatalogItemViewModel catalogItem)
            {
                if (catalogItem.IsVisible)
                {
                    // Example: a Live device with CallReceiver available and NumericalInput
                    // missing gives false, while a Live device without CallReceiver gives true. A
                    // null feature counts as unavailable through the ?? false fallbacks.
                    if (catalogItem.CatalogItemSorting == CatalogItemSortingEnum.CatalogItem &&
                        obj is IDeviceCatalogItemViewModel deviceCatalogItem &&
                        deviceCatalogItem.SystemType == SystemTypeEnum.Live && 
                        (deviceCatalogItem.Model.Features[FeatureEnum.CallReceiver]?.Available ?? false))
                    {
                        return deviceCatalogItem.Model.Features[FeatureEnum.NumericalInput]?.Available ?? false;
                    }
                    return true;
                }
            }
            return false;
        }

        IObservableCollection<ICatalogItemViewModel> AttachFilter(IObservableCollection<ICatalogItemViewModel> deviceLibrary)
        {
            FilterCatalogItems(deviceLibrary);
            return deviceLibrary;
        }

        private void FilterCatalogItems(IEnumerable<ICatalogItemViewModel> catalogItemViewModels)
        {
            // When the default view is not a ListCollectionView, nothing is configured and the
            // collection is returned unsorted and unfiltered. Live filtering on IsVisible makes
            // the view run FilterGroups again when that property changes on an item, and not only
            // when the collection itself changes.
            if (CollectionViewSource.GetDefaultView(catalogItemViewModels) is ListCollectionView listCollectionView)
            {
                listCollectionView.SortDescriptions.Add(new SortDescription("SortableValue", ListSortDirection.Ascending));
                listCollectionView.IsLiveFiltering = true;
                listCollectionView.LiveFilteringProperties.Add("IsVisible");
                listCollectionView.Filter = FilterGroups;
            }
        }
    }
}
