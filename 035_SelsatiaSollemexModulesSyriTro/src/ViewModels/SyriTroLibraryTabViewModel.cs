/*
 * Backs the SyriTro library tab, exposing a function catalog and a device catalog, both taken from
 * a shared catalog collection. Each list gets the same view settings: it is sorted first by
 * CatalogItemSorting and then by SortableValue, and only items whose IsVisible is true are shown.
 * With live filtering, an item's visibility updates as its IsVisible changes.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Modules.SyriTro.ViewModels
{
    public class SyriTroLibraryTabViewModel : DeviceLibraryBaseViewModel, ISyriTroLibraryTabViewModel
    {
        private readonly IDeviceCatalogViewModelCollection deviceCatalogViewModelCollection;

        public SyriTroLibraryTabViewModel
        (
            ISelectedTreeItemViewModelCollectionProvider selectedItemProvider,
            IBuildingZoomViewModel zoomViewModel,
            IAsyncResultNotifier notifier,
            IActionMessage actionMessage,
            IDeviceCatalogViewModelCollection deviceCatalogViewModelCollection
        ) : base(selectedItemProvider, zoomViewModel, notifier, actionMessage)
        {
            this.deviceCatalogViewModelCollection = deviceCatalogViewModelCollection;

            // FunctionCatalogItems must be assigned here before HasFunctionCatalogItems is read,
            // since that property enumerates it.
            InitializeVisuItems();
            InitializeDeviceItems();
        }

        public bool HasFunctionCatalogItems => FunctionCatalogItems.Any();

        public IObservableCollection<ICatalogItemViewModel> FunctionCatalogItems
        {
            get => Get<IObservableCollection<ICatalogItemViewModel>>(); private set => Set(value);
        }

        public IObservableCollection<ICatalogItemViewModel> DeviceCatalogItems
        {
            get => Get<IObservableCollection<ICatalogItemViewModel>>(); private set => Set(value);
        }

        private void InitializeVisuItems()
        {
            FunctionCatalogItems = deviceCatalogViewModelCollection.FunctionCatalogItems;
            ApplyCatalogListSettings(FunctionCatalogItems);
        }

        private void InitializeDeviceItems()
        {
            DeviceCatalogItems = deviceCatalogViewModelCollection.CatalogItems;
            ApplyCatalogListSettings(DeviceCatalogItems);
        }

        private void ApplyCatalogListSettings(IObservableCollection<ICatalogItemViewModel> catalogItems)
        {
            // WPF returns one shared default view per collection instance, so these settings
            // affect every binding that uses the default view of the same collection; collections
            // whose view is not a ListCollectionView are left unsorted and unfiltered.
            if (CollectionViewSource.GetDefaultView(catalogItems) is ListCollectionView view)
            {
                view.SortDescriptions.Add(new SortDescription(nameof(ICatalogItemViewModel.CatalogItemSorting),
                    ListSortDirection.Ascending));
                view.SortDescriptions.Add(new SortDescription(nameof(ICatalogItemViewModel.SortableValue),
                    ListSortDirection.Ascending));

                // Live filtering re-evaluates an item as soon as its IsVisible changes, without a
                // manual Refresh.
                view.IsLiveFiltering = true;
                view.LiveFilteringProperties.Add(nameof(ICatalogItemViewModel.IsVisible));
                view.Filter = CatalogFilter;
            }
        }

        private bool CatalogFilter(object obj)
        {
            // A null item is filtered out.
            return ((ICatalogItemViewModel)obj)?.IsVisible ?? false;
        }

        /// <summary>
        /// These explicit interface members expose the base class commands through
        /// IDeviceLibraryBaseViewModel.
        /// </summary>
        RelayCommand IDeviceLibraryBaseViewModel.AddGhostCommand => base.AddGhostCommand;

        RelayCommand IDeviceLibraryBaseViewModel.RemoveGhostCommand => base.RemoveGhostCommand;

        RelayCommand IDeviceLibraryBaseViewModel.CreateDeviceWithEnterOrDoubleClickCommand => base.CreateDeviceWithEnterOrDoubleClickCommand;
    }
}
