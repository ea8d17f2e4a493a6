using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
    /// <summary>
    ///     View-model of a container view, that shows the Building and Devices tree as well
    ///     as the library.
    /// </summary>
    public class BuildingAndDevicesItemsViewModel
        : BindableBase, IBuildingAndDevicesItemsViewModel
    {
        /// <summary>
        /// The settings key is shared across instances and project sessions, so renaming it drops
        /// the tab each user had chosen.
        /// </summary>
        private const string ViewSettingsRepositorySelectedTabIndexEntry =
            "BuildingAndDevicesItemsViewModel.SelectedTabIndex";

        private readonly IViewSettingsRepository viewSettingsRepository;
        private readonly IBuildingAndDevicesViewConfiguration viewConfiguration;
        private readonly IEventAggregator eventAggregator;
        private readonly ICurrentProjectProvider currentProjectProvider;

        /// <summary>
        ///     Creates a new instance of type <see cref="BuildingAndDevicesItemsViewModel" />.
        /// </summary>
        /// <param name="knxLibraryViewModel">View-model of the library.</param>
        /// <param name="buildingTileContainerViewModel">View-model to be used in content of the first tab.</param>
        public BuildingAndDevicesItemsViewModel(IKnxLibraryViewModel knxLibraryViewModel,
            IBuildingTileContainerViewModel buildingTileContainerViewModel,
            IViewSettingsRepository viewSettingsRepository,
            IBuildingAndDevicesViewConfiguration viewConfiguration, IEventAggregator eventAggregator,
            ICurrentProjectProvider currentProjectProvider)
        {
            DeviceItemsViewModel = knxLibraryViewModel;
            ViewModel = buildingTileContainerViewModel;
            this.viewSettingsRepository = viewSettingsRepository;
            this.viewConfiguration = viewConfiguration;
            this.eventAggregator = eventAggregator;
            this.currentProjectProvider = currentProjectProvider;

            // Closing a project resets the tab, so the next project opens on the tab that matches
            // its own building state rather than the last one used.
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(_ => { SetDefaultSelectedTabIndex(); });
        }

        /// <summary>
        ///     View model to be used in container view to show buildings
        /// </summary>
        public IBuildingTileContainerViewModel ViewModel { get; }

        /// <summary>
        ///     View model to be used in container view to show devices.
        /// </summary>
        public IKnxLibraryViewModel DeviceItemsViewModel { get; }

        /// <summary>
        /// Gets true if the current selected project is a SELSATIA ONE project.
        /// </summary>
        public bool IsSyriTro => currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false;

        /// <summary>
        ///     Currently selected tab of the Building & Devices library.
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                // On first read no tab has been stored yet, so a default is written before Get,
                // which would otherwise have no entry to read.
                if (!viewSettingsRepository.Contains(ViewSettingsRepositorySelectedTabIndexEntry))
                {
                    SetDefaultSelectedTabIndex();
                }
                var selectedTabIndex = viewSettingsRepository.Get<int>(ViewSettingsRepositorySelectedTabIndexEntry);
                // A stored Functions tab is swapped for index 1 when that tab is hidden, and the
                // swap is saved so later reads return the same index.
                if (selectedTabIndex == (int) SelectedTab.Functions && !viewConfiguration.ShowFunctionsTab)
                {
                    selectedTabIndex = (int) SelectedTab.DevicesAndConsumer;
                    viewSettingsRepository.Set(ViewSettingsRepositorySelectedTabIndexEntry, selectedTabIndex);
                }

                return selectedTabIndex;
            }
            set
            {
                // Equal or negative values are ignored, so bindings that push back the current
                // index, or -1 while tabs rebuild, raise no events.
                if (value == viewSettingsRepository.Get<int>(ViewSettingsRepositorySelectedTabIndexEntry) || value < 0)
                {
                    return;
                }

                viewSettingsRepository.Set(ViewSettingsRepositorySelectedTabIndexEntry, value);
                this.RaisePropertyChanged(() => SelectedTabIndex);
                // The event is published after the store is updated, so handlers that read
                // SelectedTabIndex see the new value.
                eventAggregator.GetEvent<LibraryTabChangedEvent>()
                    .Publish(new LibraryTabChangedEventArgs(SelectedTabIndex));
            }
        }

        /// <summary>
        ///     Sets the default selected tab depending on <see cref="IBuildingZoomViewModel.ShowDropHint" />.
        /// </summary>
        private void SetDefaultSelectedTabIndex()
        {
            // showHint is true when the drop hint is hidden, which means buildings exist; the
            // devices tab is then chosen, otherwise Buildings.
            var showHint = !ViewModel.BuildingZoomViewModel.ShowDropHint;

            // The null check comes first, though IsSyriTro already gives false for a missing
            // project.
            if (currentProjectProvider.GetCurrentOpenedProject() != null && IsSyriTro)
            {
                //There is only devices and consumer tab in SELSATIA one projects.
                viewSettingsRepository.Set(ViewSettingsRepositorySelectedTabIndexEntry,
                                           showHint ? (int) SelectedTab.DevicesAndConsumer : (int) SelectedTab.Buildings);
            }
            else
            {
                viewSettingsRepository.Set(ViewSettingsRepositorySelectedTabIndexEntry,
                                           showHint ? (int) SelectedTab.Devices : (int) SelectedTab.Buildings);
            }
            // Raising here makes the getter run again, and that getter may rewrite a Functions
            // index.
            this.RaisePropertyChanged(() => SelectedTabIndex);
            eventAggregator.GetEvent<LibraryTabChangedEvent>().Publish(new LibraryTabChangedEventArgs(SelectedTabIndex));
        }

        /// <summary>
        /// Devices and DevicesAndConsumer share index 1, so either name stores and compares the
        /// same value.
        /// </summary>
        private enum SelectedTab
        {
            Buildings = 0,
            Devices = 1,
            DevicesAndConsumer = 1,
            Functions = 2
        }
    }
}
