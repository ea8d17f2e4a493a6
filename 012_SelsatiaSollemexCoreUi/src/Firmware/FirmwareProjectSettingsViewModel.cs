/*
 * Drives the firmware page of the project settings. It shows one device row per distinct main type
 * among the usable local packages, a recommended-updates toggle and a command that opens the
 * available-updates window. The toggle is offered and observed only for SyriTro projects. Changes
 * to it are saved through a repository, but only when they differ from the project's stored value.
 * Rows are rebuilt from scratch whenever the active systems, the physical devices or the local
 * packages change.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Ui.Project;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    public class FirmwareProjectSettingsViewModel : NotifyBindableBase,  IFirmwareProjectSettingsViewModel, IProjectSettingsViewModelBase
    {
        private readonly IViewController viewController;
        private readonly IObservableCollection<IPackageDeviceModel> localDevicePackageCollection;
        private readonly IBuildingAndDevicesViewConfiguration buildingAndDevicesViewConfiguration;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        /// <summary>
        /// Called with a main type; each InitDevices call creates a new set of row view models
        /// through it.
        /// </summary>
        private readonly Func<string, IFirmwareProjectSettingsDeviceViewModel> firmwareProjectSettingsDeviceViewModelCreator;
        private readonly IObvobexConfigurationValidator obvobexConfigurationValidator;
        private readonly Func<string, IDeviceType> createDeviceType;
        private readonly ISyriTroCompatibilityValidator syriTroCompatibilityValidator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private IProjectModel project;
        private IObservableCollection<IPhysicalDeviceModel> physicalDeviceModels;

        public FirmwareProjectSettingsViewModel(IViewController viewController, IAvailableDevicePackageCollection localDevicePackageCollection,
         IBuildingAndDevicesViewConfiguration buildingAndDevicesViewConfiguration, IDevicesCollectionProvider devicesCollectionProvider,
         Func<string, IFirmwareProjectSettingsDeviceViewModel> firmwareProjectSettingsDeviceViewModelCreator,
         IObvobexConfigurationValidator obvobexConfigurationValidator, Func<string, IDeviceType> createDeviceType,
         ISyriTroCompatibilityValidator syriTroCompatibilityValidator, ICurrentProjectProvider currentProjectProvider,
         IRepositoryFactory repositoryFactory)
        {
            this.viewController = viewController;
            this.localDevicePackageCollection = localDevicePackageCollection;
            this.buildingAndDevicesViewConfiguration = buildingAndDevicesViewConfiguration;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.firmwareProjectSettingsDeviceViewModelCreator = firmwareProjectSettingsDeviceViewModelCreator;
            this.obvobexConfigurationValidator = obvobexConfigurationValidator;
            this.createDeviceType = createDeviceType;
            this.syriTroCompatibilityValidator = syriTroCompatibilityValidator;
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
            // CanExecute always returns true, so the command is always enabled.
            ManageUpdatesCommand = new RelayCommand(_ => ShowUpdatesDialog(), _ => CanShowUpdatesDialog());
            Initialize();
        }

        public string Title => Resources.Resources.ProjectSettingsFirmwareHeader;

        public string AutomationId => "FirmwareProjectSettings";

        /// <summary>
        /// Replaced as a whole list on each rebuild rather than updated item by item.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IFirmwareProjectSettingsDeviceViewModel> Devices
        {
            get => Get<System.Collections.Generic.IEnumerable<IFirmwareProjectSettingsDeviceViewModel>>();
            set => Set(value);
        }

        public bool RecommendedUpdatesAlways
        {
            get => Get<bool>();
            // Storing the value before UpdateProjectModel lets that method compare it against the
            // project's value; setting the project's own value back therefore triggers no save.
            set
            {
                Set(value);
                UpdateProjectModel();
            }
        }

        /// <summary>
        /// A plain auto-property set only during construction, before any binding reads it.
        /// </summary>
        public bool ShowRecommendedUpdates { get; private set; }

        public ICommand ManageUpdatesCommand { get; }

        public bool IsVisible => true;

        private void ShowUpdatesDialog()
        {
            viewController.ShowFirmwareAvailableUpdatesWindow();
        }

        private bool CanShowUpdatesDialog()
        {
            return true;
        }

        private void Initialize()
        {
            var projectModel = currentProjectProvider.GetCurrentOpenedProject();
            // The recommended-updates option is offered only for SyriTro projects. For other
            // projects, project stays null and changes are never saved.
            if (projectModel != null && projectModel.SyriTro)
            {
                ShowRecommendedUpdates = true;
                project = projectModel;
                // Copies the project's value into the toggle initially and on later changes.
                // Because UpdateProjectModel sees equal values, these copies are not written back.
                PropertyObserverFactory.CreateStatic(
                    projectModel,
                    () => projectModel.RecommendedUpdatesAlways,
                    updatedProject =>
                    {
                        RecommendedUpdatesAlways = updatedProject.RecommendedUpdatesAlways;
                    },
                    true)
                    .Register(this);
            }
            // Must run before Systems is observed and read by InitDevices.
            buildingAndDevicesViewConfiguration.Configure(string.Empty);

            new CollectionObserverFactory()
                    .Observe(buildingAndDevicesViewConfiguration.Systems)
                    .OnChangeDo(_ => InitDevices())
                    .Register(this);

            physicalDeviceModels = devicesCollectionProvider.GetAllPhysicalDevices();

            // Any change to the physical devices rebuilds all rows, although InitDevices itself
            // reads only packages and systems.
            new CollectionObserverFactory()
                    .Observe(physicalDeviceModels)
                    .OnChangeDo(_ => InitDevices())
                    .Register(this);

            new CollectionObserverFactory()
                    .Observe(localDevicePackageCollection)
                    .OnChangeDo(_ => InitDevices())
                    .Register(this);

            InitDevices();
        }

        private void InitDevices()
        {
            // Snapshots the active systems once, so the filter does not re-enumerate the
            // collection for every package.
            var activeSystemTypes = buildingAndDevicesViewConfiguration.Systems.ToArray();
            // Filters packages, maps each to its main type and keeps one row per main type.
            // Example: three packages mapping to main types "A", "A" and "B" give two rows. ToList
            // creates the row view models once here instead of on every enumeration of Devices.
            Devices = localDevicePackageCollection
                .Where(package => FilterForDevices(activeSystemTypes, package))
                .Select(package => createDeviceType(package.Type).MainType)
                .Distinct()
                .Select(activeMainType => firmwareProjectSettingsDeviceViewModelCreator(activeMainType))
                .ToList();
        }

        private bool FilterForDevices(
            SystemTypeEnum[] activeSystemTypes,
            IPackageDeviceModel package)
        {
            // Uses ShouldShow here, whereas the row view model checks local packages with
            // Validate; a main type can therefore get a row that finds no local package of its
            // own.
            return activeSystemTypes.Contains(package.SystemType)
                && !package.IsSpecialDevicePackage
                && obvobexConfigurationValidator.ShouldShow(package)
                && syriTroCompatibilityValidator.IsDeviceModelCompatibleToProjectType(package);
        }

        /// <summary>
        /// The project field is null for non-SyriTro projects, so nothing is saved for them. Equal
        /// values also skip the save, which prevents a write-back loop with the project observer.
        /// </summary>
        private void UpdateProjectModel()
        {
            var projectModel = project;
            if (projectModel != null && projectModel.RecommendedUpdatesAlways != RecommendedUpdatesAlways)
            {
                using (var repository = repositoryFactory.CreateRepository())
                {
                    // The model is changed inside the repository scope before Update, and
                    // SaveChanges records a change-log entry whose value key depends on the new
                    // setting.
                    projectModel.RecommendedUpdatesAlways = RecommendedUpdatesAlways;
                    repository.Update(projectModel);
                    repository.SaveChanges(
                        "ChangeLogChangedFirmwareRecommendedUpdatesAlways",
                        new LocalizationElement(RecommendedUpdatesAlways ?
                            "ChangeLogValueFirmwareRecommendedUpdatesAlways" : "ChangeLogValueFirmwareNecessaryUpdatesOnly", true));
                }
            }
        }
    }
}
