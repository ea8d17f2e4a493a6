namespace Selsatia.Sollemex.Modules.KnxDevices.Assistant.Steps.CentralDevice
{
    using System;
    using System.Windows.Data;
    using System.Windows.Input;

    using Autofac.Features.Indexed;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
    using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
    using Selsatia.Sollemex.Universal.Collections;

    /// <summary>
    /// Defines the assistant central-devices library's view model.
    /// </summary>
    public class AssistantCentralDevicesLibraryViewModel : IAssistantCentralDevicesLibraryViewModel
    {
        /// <summary>
        /// Lazy, so the named catalog is resolved and its filter attached only when CatalogItems is
        /// first read, not at construction.
        /// </summary>
        private readonly Lazy<IObservableCollection<ICatalogItemViewModel>> catalogItems;
        private readonly Lazy<IKnxLibraryViewModel> deviceItemsViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssistantCentralDevicesLibraryViewModel" /> class.
        /// </summary>
        /// <param name="namedCatalogViewModelCollection">The device library items.</param>
        /// <param name="deviceItemsViewModel">The device library.</param>
        public AssistantCentralDevicesLibraryViewModel(IIndex<string, IDeviceCatalogViewModelCollection> namedCatalogViewModelCollection, Lazy<IKnxLibraryViewModel> deviceItemsViewModel)
        {
            this.deviceItemsViewModel = deviceItemsViewModel;
            // Picks the catalog registered under the key "AssistantCatalog"; the filter is
            // attached once, on the first read of the lazy value.
            this.catalogItems = new Lazy<IObservableCollection<ICatalogItemViewModel>>(() => this.AttachFilter(namedCatalogViewModelCollection["AssistantCatalog"]));
        }

        /// <summary>
        /// Gets the catalog items.
        /// </summary>
        /// <value>
        /// The catalog items.
        /// </value>
        public IObservableCollection<ICatalogItemViewModel> CatalogItems => this.catalogItems.Value;

        /// <summary>
        /// Gets the device library.
        /// </summary>
        /// <value>
        /// The device library.
        /// </value>
        public IKnxLibraryViewModel DeviceItemsViewModel => this.deviceItemsViewModel.Value;

        /// <summary>
        /// Gets the command overriding the behavior if the enter key or
        /// double-click mouse action is executed.
        /// </summary>
        /// <value>
        /// The command handling the enter key and double-click mouse action execution.
        /// </value>
        public ICommand CreateDeviceWithEnterOrDoubleClickCommand => this.DeviceItemsViewModel.CreateDeviceWithEnterOrDoubleClickCommand;

        /// <summary>
        /// Gets the command invoked to add a ghost.
        /// </summary>
        /// <value>
        /// The add ghost command.
        /// </value>
        public ICommand AddGhostCommand => this.DeviceItemsViewModel.AddGhostCommand;

        /// <summary>
        /// Gets the command invoked to remove a ghost.
        /// </summary>
        /// <value>
        /// The remove ghost command.
        /// </value>
        public ICommand RemoveGhostCommand => this.DeviceItemsViewModel.RemoveGhostCommand;

        /// <summary>
        /// Keeps a grouping node only while it is visible and still has at least one matching child
        /// after filtering. It keeps a leaf only if it is a physical device item offering both the
        /// function-blocks wizard and scene-slot features. Every other item is hidden.
        /// </summary>
        private static bool FilterCentralDevices(object obj)
        {
            switch (obj)
            {
                case ICatalogGroupingItemViewModel catalogGroupingItemViewModel:
                    if (!catalogGroupingItemViewModel.IsVisible)
                    {
                        return false;
                    }

                    // Filters the group's own children with this same predicate, so the check
                    // recurses through nested groups before the group decides whether to show.
                    var view = CollectionViewSource.GetDefaultView(catalogGroupingItemViewModel.Children);
                    view.Filter = new Predicate<object>(FilterCentralDevices);

                    // Hides groups that end up empty, so the tree never shows a branch with no
                    // usable device beneath it.
                    return !view.IsEmpty;
                // A missing feature entry counts as unavailable because of the null-conditional
                // and the false fallback, so such devices are filtered out.
                case ICatalogItemViewModel catalogItemViewModel when catalogItemViewModel.CatalogItemSorting == CatalogItemSortingEnum.Device
                                                                     && catalogItemViewModel is IDeviceCatalogItemViewModel deviceCatalogItemViewModel
                                                                     && catalogItemViewModel.SystemType == SystemTypeEnum.Physical
                                                                     && (deviceCatalogItemViewModel.Model.Features[FeatureEnum.KnxFunctionBlocksWizard]?.Available ?? false)
                                                                     && (deviceCatalogItemViewModel.Model.Features[FeatureEnum.KnxSceneSlots]?.Available ?? false):
                    return true;
                default:
                    return false;
            }
        }

        private IObservableCollection<ICatalogItemViewModel> AttachFilter(IDeviceCatalogViewModelCollection deviceLibrary)
        {
            // The filter lives on the collection's default view, which is shared by every view
            // bound to the same collection, not on the items themselves.
            this.FilterCatalogItems(deviceLibrary.CatalogItems);
            return deviceLibrary.CatalogItems;
        }

        private void FilterCatalogItems(System.Collections.Generic.IEnumerable<ICatalogItemViewModel> catalogItemViewModels)
        {
            CollectionViewSource.GetDefaultView(catalogItemViewModels).Filter = new Predicate<object>(FilterCentralDevices);
        }
    }
}
