/*
 * Builds one row of a firmware update list for a single device main type. At construction it finds
 * the packages that represent what is in use now. It looks first at matching physical devices,
 * then at project packages, then at the newest matching local package, and from these it takes the
 * header, suffix and current version. It then turns the supplied packages into catalog entries
 * sorted newest hardware and firmware first, preselects one, and marks the row for update when the
 * selection differs from the current version. Observers on the shared progress object keep the
 * progress bar's visibility and value in step with the running update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Releases;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;
using Microsoft.Practices.ServiceLocation;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    public partial class FirmwareAvailableUpdateItemViewModel : NotifyBindableBase, IFirmwareAvailableUpdateItemViewModel
    {
        /// <summary>
        /// Invoked once per catalog entry with the oldest firmware version among the relevant
        /// physical devices, or null when there are none, plus the package that entry shows.
        /// </summary>
        private readonly Func<Version, IPackageInformation, IFirmwareAvailableUpdateCatalogViewModel> firmwareUpdateCatalogViewModelCreator;
        /// <summary>
        /// Built in the constructor to open the package's release note URL through the process
        /// service.
        /// </summary>
        private readonly Action<IPackageInformation> showReleaseNotes;
        private readonly IDispatcher dispatcher;
        private readonly IPackageDisplayInformationService packageDisplayInformationService;
        private readonly Func<IProjectDevicePackageCollection> projectDevicePackageCollectionCreator;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IObvobexConfigurationValidator obvobexConfigurationValidator;
        private readonly ILocalDevicePackageCollection localDevicePackageCollection;
        /// <summary>
        /// Copied to an array in the constructor so BuildCatalogItems works on a fixed set.
        /// </summary>
        private readonly IPackageInformation[] relevantPackages;
        private readonly Func<string, IDeviceType> createDeviceType;
        private readonly ISyriTroCompatibilityValidator syriTroCompatibilityValidator;

        /// <summary>
        /// Filled once by BuildCatalogItems; UpdateAvailable is true whenever it holds any entry.
        /// </summary>
        public SelsatiaObservableCollection<IFirmwareAvailableUpdateCatalogViewModel> AvailableCatalogItems { get; } = new SelsatiaObservableCollection<IFirmwareAvailableUpdateCatalogViewModel>();

        public FirmwareAvailableUpdateItemViewModel(string mainType,
                                                    IEnumerable<IPackageInformation> relevantPackages,
                                                    Func<Version, IPackageInformation, IFirmwareAvailableUpdateCatalogViewModel> firmwareUpdateCatalogViewModelCreator,
                                                    IProcess process,
                                                    IReleaseNoteService releaseNoteService,
                                                    IProgress progress,
                                                    IDispatcher dispatcher,
                                                    IPackageDisplayInformationService packageDisplayInformationService,
                                                    Func<IProjectDevicePackageCollection> projectDevicePackageCollectionCreator,
                                                    IDevicesCollectionProvider devicesCollectionProvider,
                                                    IObvobexConfigurationValidator obvobexConfigurationValidator,
                                                    ILocalDevicePackageCollection localDevicePackageCollection,
                                                    Func<string, IDeviceType> createDeviceType,
                                                    ISyriTroCompatibilityValidator syriTroCompatibilityValidator)
        {
            this.relevantPackages = relevantPackages.ToArray();
            MainType = mainType;
            this.firmwareUpdateCatalogViewModelCreator = firmwareUpdateCatalogViewModelCreator;
            Progress = progress;
            this.dispatcher = dispatcher;
            this.packageDisplayInformationService = packageDisplayInformationService;
            this.projectDevicePackageCollectionCreator = projectDevicePackageCollectionCreator;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.obvobexConfigurationValidator = obvobexConfigurationValidator;
            this.localDevicePackageCollection = localDevicePackageCollection;
            this.createDeviceType = createDeviceType;
            this.syriTroCompatibilityValidator = syriTroCompatibilityValidator;

            ShowReleaseNotesCommand = new RelayCommand(ShowReleaseNotes);

            showReleaseNotes = package => process.Start(releaseNoteService.GetPackageReleaseNoteUrl(package));

            // Both observers live as long as this row: a change in running state re-evaluates the
            // progress bar, and a change in value also copies the new value.
            PropertyObserverFactory.CreateStatic(progress, () => progress.IsRunning, _ => OnUpdateStarted()).Register(this);
            PropertyObserverFactory.CreateStatic(progress, () => progress.Value, _ => OnUpdateChanged()).Register(this);

            // Must run before BuildCatalogItems, because the preselection and the update mark
            // compare against the CurrentDeviceVersion set here.
            SetFirmwareInformation();
            BuildCatalogItems();

            // Enabled only after the catalog and its preselection exist.
            SelectionEnabled = true;
        }

        public string Header { get; private set; }

        public string Suffix { get; private set; }

        public string MainType { get; }

        /// <summary>
        /// Oldest firmware version among the most relevant packages; stays null when none were
        /// found, and then any selection that has a version marks the row for update.
        /// </summary>
        public Version CurrentDeviceVersion { get; private set; }

        /// <summary>
        /// Distinct versions of those packages joined with a comma and a space, in array order,
        /// each formatted by ToThreeSegmentsVersionString.
        /// </summary>
        public string CurrentUsedVersions { get; private set; }

        public bool MarkedForUpdate
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ShowProgressBar
        {
            get => Get<bool>();
            private set
            {
                Set(value);
                RaisePropertyChanged(nameof(ShowProgressBar));
            }
        }

        public int ProgressValue
        {
            get => Get<int>();
            private set => Set(value);
        }

        /// <summary>
        /// Every assignment, from code or from a binding, recomputes MarkedForUpdate.
        /// </summary>
        public IFirmwareAvailableUpdateCatalogViewModel SelectedCatalogItem
        {
            get => Get<IFirmwareAvailableUpdateCatalogViewModel>();
            set
            {
                Set(value);
                UpdatedMarkedForUpdate();
            }
        }

        public bool UpdateAvailable => AvailableCatalogItems.Any();

        public bool SelectionEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasError
        {
            get => Get<bool>();
            // Setting the error state re-evaluates the progress bar, so an error hides it even
            // while progress is running.
            private set
            {
                Set(value);
                OnUpdateStarted();
            }
        }

        public string ErrorMessage
        {
            get => Get<string>();
            set
            {
                Set(value);
                // A null, empty or whitespace message clears HasError; any other text sets it.
                HasError = !string.IsNullOrWhiteSpace(value);
            }
        }

        private void SetFirmwareInformation()
        {
            // The creator is called here and called again in BuildCatalogItems.
            var projectPackages = projectDevicePackageCollectionCreator();
            var packages = GetMostRelevantPackages(GetRelevantPhysicalDevices(projectPackages),
                GetRelevantLocalPackageModels(localDevicePackageCollection),
                GetRelevantProjectPackageModels(projectPackages));

            SetTypeNameAndSuffix(packages);
            SetCurrentVersion(packages);
        }

        private void SetTypeNameAndSuffix(IPackageDeviceModel[] packages)
        {
            // With no packages, Header and Suffix stay null.
            if (packages != null && packages.Any())
            {
                var latestFirmware = GetLatestFirmware(packages);

                // The empty-string fallback keeps the lookup from receiving null if no latest
                // package is returned.
                var packageDisplayInformation = packageDisplayInformationService.GetDisplayInformation(latestFirmware?.PackageId ?? string.Empty);

                Header = packageDisplayInformation?.Name;
                Suffix = packageDisplayInformation?.Suffix;
            }
        }

        private void SetCurrentVersion(IPackageDeviceModel[] packages)
        {
            if (packages != null && packages.Any())
            {
                // Example: packages on 2.3.0 and 2.1.0 give CurrentDeviceVersion 2.1.0, since the
                // lowest version is taken.
                CurrentDeviceVersion = GetOldestFirmware(packages).FirmwareVersion;
                // Distinct compares the formatted strings, so versions that format the same appear
                // once.
                IEnumerable<string> usedVersions = packages.Select(package => package?.FirmwareVersion.ToThreeSegmentsVersionString()).Distinct();

                CurrentUsedVersions = string.Join(", ", usedVersions);
            }
        }

        /// <summary>
        /// Picks one source in priority order: packages of matching physical devices, else matching
        /// project packages, else one newest local package. When none of these has anything it
        /// returns an empty array.
        /// </summary>
        private IPackageDeviceModel[] GetMostRelevantPackages(IPackageDeviceModel[] physicalDevicesPackages,
                                                              IDevicePackageCollectionQuery<IPackageDeviceModel> relevantLocalPackageModels,
                                                              IDevicePackageCollectionQuery<IPackageDeviceModel> relevantProjectPackageModels)
        {
            if (physicalDevicesPackages.Any())
            {
                return physicalDevicesPackages;
            }

            if (relevantProjectPackageModels.Any())
            {
                return relevantProjectPackageModels.ToArray();
            }

            return relevantLocalPackageModels.Any() ? new[] { GetLatestHardwareAndFirmware(relevantLocalPackageModels) } : new IPackageDeviceModel[0];
        }

        /// <summary>
        /// Physical devices whose package id is absent from the project collection are dropped, and
        /// Distinct removes repeated packages.
        /// </summary>
        private IPackageDeviceModel[] GetRelevantPhysicalDevices(IProjectDevicePackageCollection projectPackages)
        {
            // The project's packages of the physical devices whose type resolves to this row's
            // MainType.
            return devicesCollectionProvider.GetAllPhysicalDevices()
                .Where(device => MainType.Equals(createDeviceType?.Invoke(device.Type).MainType))
                .Select(device => projectPackages?[device.PackageId])
                .Where(package => package != null)
                .Distinct()
                .ToArray();
        }

        private IDevicePackageCollectionQuery<IPackageDeviceModel> GetRelevantLocalPackageModels(IDevicePackageCollectionQuery<IPackageDeviceModel> localPackageQuery)
        {
            // Local packages must match the main type, pass OBVOBEX validation, not be special
            // packages and be compatible with the project type. Project packages are filtered by
            // main type only.
            return localPackageQuery.GetDevicesByFilter(package => FilterByMainType(package)
                                                                   && obvobexConfigurationValidator.Validate(package)
                                                                   && !package.IsSpecialDevicePackage
                                                                   && syriTroCompatibilityValidator.IsDeviceModelCompatibleToProjectType(package));
        }

        /// <summary>
        /// If createDeviceType is null the chain yields null, so the comparison is false and no
        /// model passes.
        /// </summary>
        private bool FilterByMainType(IPackageDeviceModel model)
        {
            return MainType.Equals(createDeviceType?.Invoke(model.Type).MainType);
        }

        private IDevicePackageCollectionQuery<IPackageDeviceModel> GetRelevantProjectPackageModels(IDevicePackageCollectionQuery<IPackageDeviceModel> projectPackageQuery)
        {
            return projectPackageQuery.GetDevicesByFilter(FilterByMainType);
        }

        /// <summary>
        /// Turns the supplied packages into catalog entries and preselects one; the entries'
        /// Model.HardwareIndex and FirmwareVersion drive the sort.
        /// </summary>
        private void BuildCatalogItems()
        {
            var projectPackages = projectDevicePackageCollectionCreator();
            var relevantPhysicalDevices = GetRelevantPhysicalDevices(projectPackages);

            // Entries are ordered by hardware index, then by firmware version, both descending.
            // For example, every index 2 entry comes before any index 1 entry, and within one
            // index 3.0 comes before 2.5.
            relevantPackages.Where(IsDownloadOrCommonPackage)
                            .Select(item => firmwareUpdateCatalogViewModelCreator.Invoke(relevantPhysicalDevices?.Any() == true ? GetOldestFirmware(relevantPhysicalDevices).FirmwareVersion : null, item))
                            .OrderByDescending(catalogViewModel => catalogViewModel.Model.HardwareIndex)
                            .ThenByDescending(catalogViewModel => catalogViewModel.FirmwareVersion)
                            .ForEach(AvailableCatalogItems.Add);

            // If no entry matches CurrentDeviceVersion, the first selectable entry is chosen, or
            // null when there is none. Otherwise the first entry at the current version is chosen,
            // which leaves the row unmarked.
            SelectedCatalogItem = AvailableCatalogItems?.Any(availableCatalogItem => availableCatalogItem.FirmwareVersion == CurrentDeviceVersion) == false
                ? AvailableCatalogItems?.Where(availableCatalogItem => availableCatalogItem.IsSelectable).FirstOrDefault()
                : AvailableCatalogItems?.Where(availableCatalogItem => availableCatalogItem.FirmwareVersion == CurrentDeviceVersion).FirstOrDefault();

            UpdatedMarkedForUpdate();
        }

        /// <summary>
        /// Device models count unless they are special device packages; any other package counts
        /// only if it is downloadable.
        /// </summary>
        private bool IsDownloadOrCommonPackage(IPackageInformation package)
        {
            var devicePackage = package as IPackageDeviceModel;

            return package is IPackageDeviceModel ? !devicePackage.IsSpecialDevicePackage : package is IDownloadablePackage;
        }

        private void ShowReleaseNotes(object obj)
        {
            // Does nothing when no entry is selected; the command parameter is ignored.
            if (SelectedCatalogItem != null)
            {
                showReleaseNotes?.Invoke(SelectedCatalogItem.Model);
            }
        }

        public ICommand ShowReleaseNotesCommand { get; }

        public IProgress Progress { get; }

        private void OnUpdateChanged()
        {
            // Any change in progress value re-evaluates the bar from the marked, running and
            // error state.
            dispatcher.Action(() => ShowProgressBar = MarkedForUpdate && Progress.IsRunning && !HasError);

            // The value is copied on every change, whether or not the bar is shown.
            dispatcher.Action(() => ProgressValue = Progress.Value);
        }

        private void OnUpdateStarted()
        {
            // Same three conditions as OnUpdateChanged, queued at render priority.
            dispatcher.Action(() => ShowProgressBar = MarkedForUpdate && Progress.IsRunning && !HasError, DispatcherPriority.Render);
        }

        /// <summary>
        /// Example: with current 2.1.0 and 2.3.0 selected, the row is marked. Selecting 2.1.0, or
        /// an entry with no version, clears the mark.
        /// </summary>
        private void UpdatedMarkedForUpdate()
        {
            MarkedForUpdate = SelectedCatalogItem?.FirmwareVersion != null && !SelectedCatalogItem.FirmwareVersion.Equals(CurrentDeviceVersion);
        }

        /// <summary>
        /// Example: local packages with hardware indices 1 and 2 narrow to those with index 2, and
        /// the latest version among them is returned. It is only called after an Any check.
        /// </summary>
        private IPackageDeviceModel GetLatestHardwareAndFirmware(IDevicePackageCollectionQuery<IPackageDeviceModel> packageCollection)
        {
            var maxHardwareIndex = packageCollection.Max(package => package.HardwareIndex);

            return packageCollection.GetDevicesByIndex(maxHardwareIndex).GetLatestVersion();
        }

        /// <summary>
        /// A single package is returned directly; otherwise FirmwareHelper returns the first
        /// package with the highest version, or null for an empty array.
        /// </summary>
        private IPackageDeviceModel GetLatestFirmware(IPackageDeviceModel[] relevantPackageModels)
        {
            if (relevantPackageModels != null && relevantPackageModels.Length == 1)
            {
                return relevantPackageModels.Single();
            }

            return FirmwareHelper.GetLatestPackage(relevantPackageModels);
        }

        /// <summary>
        /// Same as GetLatestFirmware but takes the lowest version.
        /// </summary>
        private IPackageDeviceModel GetOldestFirmware(IPackageDeviceModel[] relevantPackageModels)
        {
            if (relevantPackageModels != null && relevantPackageModels.Length == 1)
            {
                return relevantPackageModels.Single();
            }

            return FirmwareHelper.GetOldestPackage(relevantPackageModels);
        }
    }
}
