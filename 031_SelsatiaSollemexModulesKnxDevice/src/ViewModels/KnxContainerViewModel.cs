/*
 * Holds the visibility state of the hints and sidebars around the KNX devices container. It
 * mirrors the library's selected tab from LibraryTabChangedEvent, the locatable-device flag from
 * its own event, and the properties hint from ShowPropertyHintEvent. It re-evaluates the hints
 * whenever the building zoom's ShowDropHint changes or either device collection changes. Whether
 * the left library and the right sidebar are expanded is stored in application settings and saved
 * on each set. Most hint properties are computed when read, so each change to an input raises
 * notifications for them. The devices hint instead combines a stored flag that SetDevicesHint
 * sets.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using Prism.Mvvm;
using Settings = Selsatia.Sollemex.Universal.Properties.Settings;

namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
    /// <summary>
    ///     View-model to be used in the knx devices container.
    /// </summary>
    public class KnxContainerViewModel : BindableBase, IKnxContainerViewModel, IWeakEventListenerHost
    {
        private readonly ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider;
        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private bool showPropertiesHint;
        private bool showDevicesHint;
        /// <summary>
        /// This is a local copy of the library tab index, written only from LibraryTabChangedEvent.
        /// Index 0 is the buildings tab and index 1 is the devices tab.
        /// </summary>
        private int selectedTabIndex;
        private bool anyLocatableDevice;
        private string name = Selsatia.Sollemex.Resources.Resources.KnxDevicesTileName;

        /// <summary>
        ///     Creates a new instance of type <see cref="KnxContainerViewModel" />.
        /// </summary>
        /// <param name="buildingZoomViewModel">Instance of <see cref="IBuildingZoomViewModel" />. Must not be <c>null</c>.</param>
        public KnxContainerViewModel(ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider,
            IBuildingZoomViewModel buildingZoomViewModel, IEventAggregator eventAggregator,
            IDevicesCollectionProvider devicesCollectionProvider, IBuildingZoomViewSideBarService sidebarService)
        {
            this.selectedItemsProvider = selectedItemsProvider;
            this.buildingZoomViewModel = buildingZoomViewModel;
            this.devicesCollectionProvider = devicesCollectionProvider;

            // A null aggregator or a null event is tolerated, and in that case nothing is
            // subscribed.
            eventAggregator?.GetEvent<ShowPropertyHintEvent>()?.Subscribe(EvaluatePropertiesVisibility);
            eventAggregator?.GetEvent<LibraryTabChangedEvent>()?.Subscribe(OnLibararyChangedEvent);
            eventAggregator?.GetEvent<AnyLocatableOnlineDevicesChangedEvent>()
                ?.Subscribe(OnOnlineDeviceChangedEvent);

            // Whenever ShowDropHint changes, RefreshHints runs, which raises the computed hint
            // notifications and recomputes the devices-hint flag.
            PropertyObserverFactory.CreateStatic(buildingZoomViewModel, nameof(IBuildingZoomViewModel.ShowDropHint), _ => RefreshHints(), true)
                .Register(this);

            // Each instance gets its own fresh identifier.
            NavigationStepId = Guid.NewGuid().ToString();
            KnxContainerSideBarRegionName = "KnxContainerSideBarRegion";

            // Adding or removing physical devices, or devices discovered but not in the current
            // project, re-evaluates the hints, since AddCatalogDeviceHintVisibility and
            // SetDevicesHint look at the physical device count.
            new CollectionObserverFactory().Observe(this.devicesCollectionProvider?.GetAllPhysicalDevices()).OnChangeDo(_ => RefreshHints()).Register(this);
            new CollectionObserverFactory().Observe(this.devicesCollectionProvider?.GetNotInCurrentProjectPairedDiscoveredDeviceModels()).OnChangeDo(_ => RefreshHints()).Register(this);
        }

        /// <summary>
        ///     True, if the properties hint should be displayed in the sidebar.
        /// </summary>
        public bool ShowPropertiesHint
        {
            get => showPropertiesHint;
            set
            {
                // The value is stored and notified even when it equals the current one.
                showPropertiesHint = value;
                this.RaisePropertyChanged(() => ShowPropertiesHint);
            }
        }

        /// <summary>
        ///     True, if the sidebar of the library should be shown.
        /// </summary>
        public bool IsLibraryExpanded
        {
            get => Settings.Default.BuildingsSidebarLeftExpanded;
            set
            {
                // Save is called on every toggle, so the expansion state persists at once.
                Settings.Default.BuildingsSidebarLeftExpanded = value;
                Settings.Default.Save();
                this.RaisePropertyChanged(() => IsLibraryExpanded);
                // HintVisibility and AddCatalogDeviceHintVisibility both read IsLibraryExpanded,
                // so they must be re-notified here.
                NotifyAddDeviceHints();
            }
        }

        /// <summary>
        ///     True, if the sidebar should be shown.
        /// </summary>
        public bool IsSidebarExpanded
        {
            get => Settings.Default.BuildingSidebarRightExpanded;
            set
            {
                Settings.Default.BuildingSidebarRightExpanded = value;
                Settings.Default.Save();
                this.RaisePropertyChanged(() => IsSidebarExpanded);
            }
        }

        /// <summary>
        ///     True, if there is at least one online device
        /// </summary>
        public bool AnyLocatableDevice
        {
            get => anyLocatableDevice;
            set
            {
                anyLocatableDevice = value;
                this.RaisePropertyChanged(() => AnyLocatableDevice);
                // AddCatalogDeviceHintVisibility depends on this flag, so it has to be
                // re-notified.
                NotifyAddDeviceHints();
            }
        }

        /// <inheritdoc />
        public string Name
        {
            get => name;
            set
            {
                name = value;
                this.RaisePropertyChanged(() => Name);
            }
        }

        /// <inheritdoc />
        public string KnxContainerSideBarRegionName { get; set; }

        /// <inheritdoc />
        public string NavigationStepId { get; set; }

        /// <summary>
        ///     True, if a hint for adding buildings should be shown.
        /// </summary>
        public bool HintVisibility => IsLibraryExpanded && buildingZoomViewModel.ShowDropHint && SelectedTabIndex == 0;

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        /// <summary>
        ///     True, if the hint for using the devices should be shown.
        /// </summary>
        public bool DevicesHintVisibility
        {
            // The stored flag is filtered by the current state. For example, if the flag is true
            // but the library is collapsed, the result is false.
            get => showDevicesHint && IsLibraryExpanded && SelectedTabIndex == 0;
            private set
            {
                showDevicesHint = value; 
                this.RaisePropertyChanged(() => DevicesHintVisibility);
            }
        }

        /// <summary>
        ///     True, if a hint for adding a device from the catalog should be shown.
        /// </summary>
        public bool AddCatalogDeviceHintVisibility =>
            !AnyLocatableDevice &&
            !devicesCollectionProvider.GetAllPhysicalDevices().Any() &&
            !buildingZoomViewModel.ShowDropHint
            && IsLibraryExpanded
            && SelectedTabIndex == 1;

        private int SelectedTabIndex
        {
            get => selectedTabIndex;
            set
            {
                selectedTabIndex = value;
                // Moving to any tab other than 0 runs SetDevicesHint, which then always clears the
                // flag because the index is no longer 0.
                if (selectedTabIndex != 0)
                {
                    SetDevicesHint();
                }

                RaisePropertyChanged(nameof(SelectedTabIndex));
                NotifyAddDeviceHints();
            }
        }

        /// <inheritdoc />
        public void ClearSelection()
        {
            // Clearing changes the shared selection collection, so any observer of that collection
            // reacts as it would to a user deselecting.
            selectedItemsProvider.SelectedItems.Clear();
        }

        /// <inheritdoc />
        public void SetDevicesHint()
        {
            // Comparing with false is true only when the provider and the collection exist and are
            // empty. A null provider or null collection therefore turns the hint off, and so does
            // any device, a pending drop hint, or another tab.
            if (devicesCollectionProvider?.GetAllPhysicalDevices()?.Any() == false
                && !buildingZoomViewModel.ShowDropHint
                && SelectedTabIndex == 0)
            {
                DevicesHintVisibility = true;
            }
            else
            {
                DevicesHintVisibility = false;
            }
        }

        private void OnLibararyChangedEvent(LibraryTabChangedEventArgs args)
        {
            // Going through the private setter runs the hint re-evaluation and the notifications
            // for the new tab.
            SelectedTabIndex = args.SelectedTab;
        }

        private void OnOnlineDeviceChangedEvent(AnyLocatableOnlineDevicesChangedEventArgs args)
        {
            AnyLocatableDevice = args.AnyLocatableDevices;
        }

        /// <summary>
        /// The computed hints are notified first, and then the stored devices-hint flag is
        /// recomputed.
        /// </summary>
        private void RefreshHints()
        {
            NotifyAddDeviceHints();
            SetDevicesHint();
        }

        private void NotifyAddDeviceHints()
        {
            RaisePropertyChanged(nameof(AddCatalogDeviceHintVisibility));
            RaisePropertyChanged(nameof(HintVisibility));
        }

        private void EvaluatePropertiesVisibility(ShowPropertyHintEventArgs args)
        {
            ShowPropertiesHint = args.ShowHint;
            // Showing the properties hint forces the right sidebar open. Hiding it leaves the
            // sidebar as it is.
            if (args.ShowHint && !IsSidebarExpanded)
            {
                IsSidebarExpanded = true;
            }
        }
    }
}
