/*
 * Exposes the shared device catalog as the KNX library's item list and sets how WPF presents it.
 * The constructor takes the catalog collection, then InitializeCollections applies sorting and
 * filtering to that collection's default view. Every binding that uses this default view therefore
 * sees the items ordered by SortableValue, with invisible items hidden. The ghost and create
 * commands are exposed through explicit interface members that forward to the base class.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;

using Selsatia.Sollemex.Universal.Helper;
namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
    public class KnxLibraryViewModel : DeviceLibraryBaseViewModel , IKnxLibraryViewModel
    {
        private readonly IDeviceCatalogViewModelCollection deviceCatalogViewModelCollection;
        private IObservableCollection<ICatalogItemViewModel> catalogItems;

        public KnxLibraryViewModel(IDeviceCatalogViewModelCollection deviceCatalogViewModelCollection,
                                   ISelectedTreeItemViewModelCollectionProvider selectedItemProvider,
                                   IBuildingZoomViewModel buildingZoomViewModel,
                                   IActionMessage actionMessage,
                                   IAsyncResultNotifier asyncResultNotifier)
            : base(selectedItemProvider, buildingZoomViewModel, asyncResultNotifier, actionMessage)
        {
            this.deviceCatalogViewModelCollection = deviceCatalogViewModelCollection;
            InitializeCollections();
        }
        public IObservableCollection<ICatalogItemViewModel> CatalogItems
        {
            get { return catalogItems; }
        }

        private void InitializeCollections()
        {
            InitializeCatalog();
            ApplyCatalogListSettings();
        }

        private void InitializeCatalog()
        {
            // Keeps the collection object returned by the catalog; no items are copied here.
            catalogItems = deviceCatalogViewModelCollection.CatalogItems;
        }

        private void ApplyCatalogListSettings()
        {
            // Only a ListCollectionView receives these settings; any other view type leaves the
            // items unsorted and unfiltered.
            if (CollectionViewSource.GetDefaultView(CatalogItems) is ListCollectionView listView)
            {
                listView.SortDescriptions.Add(new SortDescription(PropertyNameResolver.GetPropertyName<ICatalogItemViewModel>(vm => vm.SortableValue), ListSortDirection.Ascending));
                // With live filtering on IsVisible, CatalogFilter runs again for an item whenever
                // its IsVisible changes, without a manual Refresh.
                listView.IsLiveFiltering = true;
                listView.LiveFilteringProperties.Add(PropertyNameResolver.GetPropertyName<ICatalogItemViewModel>(vm => vm.IsVisible));
                listView.Filter = CatalogFilter;
            }
        }

        private bool CatalogFilter(object obj)
        {
            // A null item yields false and is hidden.
            return ((ICatalogItemViewModel)obj)?.IsVisible ?? false;
        }

        /// <summary>
        /// These forward to the inherited commands, so the interface members return the same
        /// instances.
        /// </summary>
        RelayCommand IDeviceLibraryBaseViewModel.AddGhostCommand { get { return AddGhostCommand; } }
        RelayCommand IDeviceLibraryBaseViewModel.RemoveGhostCommand { get { return RemoveGhostCommand; } }
        RelayCommand IDeviceLibraryBaseViewModel.CreateDeviceWithEnterOrDoubleClickCommand { get { return CreateDeviceWithEnterOrDoubleClickCommand; } }
    }
}
