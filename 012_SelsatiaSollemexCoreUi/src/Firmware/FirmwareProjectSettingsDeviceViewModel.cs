/*
 * Works out what one firmware row shows for a single device main type: a display name and suffix,
 * and a comma-separated list of firmware versions. Packages come from three sources in priority
 * order: project packages used by physical devices of this main type, then project packages of
 * this main type, then the newest matching local package. Initialize subscribes to the physical
 * device list, both package collections and each device's firmware version. Every one of those
 * changes reruns SetFirmwareInformation in full. When no package is found, the properties keep
 * their earlier values.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    public partial class FirmwareProjectSettingsDeviceViewModel : NotifyBindableBase,  IFirmwareProjectSettingsDeviceViewModel
    {
        private readonly ILocalDevicePackageCollection localDevicePackageCollection;
        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IObvobexConfigurationValidator obvobexConfigurationValidator;
        private readonly IPackageDisplayInformationService packageDisplayInformationService;
        /// <summary>
        /// Maps a package or device type string to a device type whose MainType is compared with
        /// this row's MainType; it is invoked null-conditionally, so a null factory makes every
        /// main-type comparison fail.
        /// </summary>
        private readonly Func<string, IDeviceType> createDeviceType;
        private readonly ISyriTroCompatibilityValidator syriTroCompatibilityValidator;
        /// <summary>
        /// Filled once in Initialize and later read by GetRelevantPhysicalDevicePackages; may stay
        /// null, in which case nothing is observed.
        /// </summary>
        private IObservableCollection<IPhysicalDeviceModel> physicalDeviceModels;

        public FirmwareProjectSettingsDeviceViewModel(string mainType, ILocalDevicePackageCollection localDevicePackageCollection,
          IProjectDevicePackageCollection projectDevicePackageCollection, IDevicesCollectionProvider devicesCollectionProvider,
          IObvobexConfigurationValidator obvobexConfigurationValidator, IPackageDisplayInformationService packageDisplayInformationService,
          Func<string, IDeviceType> createDeviceType, ISyriTroCompatibilityValidator syriTroCompatibilityValidator)
        {
            this.localDevicePackageCollection = localDevicePackageCollection;
            this.projectDevicePackageCollection = projectDevicePackageCollection;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.obvobexConfigurationValidator = obvobexConfigurationValidator;
            this.packageDisplayInformationService = packageDisplayInformationService;
            this.createDeviceType = createDeviceType;
            MainType = mainType;
            this.syriTroCompatibilityValidator = syriTroCompatibilityValidator;
            // Must run last: it reads every injected field and MainType, and computes the
            // displayed values immediately.
            Initialize();
        }

        /// <summary>
        /// Fixed for the lifetime of the row; every filter in this class compares against it.
        /// </summary>
        public string MainType { get; }

        public string TypeName
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string TypeSuffix
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Holds the distinct three-segment version strings of the chosen packages, joined by ", ".
        /// </summary>
        public string CurrentVersion
        {
            get => Get<string>();
            private set => Set(value);
        }

        private void Initialize()
        {
            physicalDeviceModels = devicesCollectionProvider.GetAllPhysicalDevices();

            // Change observers are registered only when the provider returns a device collection;
            // otherwise the values are computed once below and never refreshed.
            if (physicalDeviceModels != null)
            {
                new CollectionObserverFactory()
                    .Observe(physicalDeviceModels)
                    .OnChangeDo(OnPhysicalDevicesChanged)
                    .Register(this);

                new CollectionObserverFactory()
                    .Observe(localDevicePackageCollection)
                    .OnChangeDo(_ => OnLocalPackagesChanged())
                    .Register(this);

                new CollectionObserverFactory()
                    .Observe(projectDevicePackageCollection)
                    .OnChangeDo(_ => OnProjectPackagesChanged())
                    .Register(this);

                // Hooks the devices present now from an array snapshot; devices added later are
                // hooked in OnPhysicalDevicesChanged.
                ObservePhysicalDeviceModelFirmwareVersions(physicalDeviceModels.ToArray());
            }

            SetFirmwareInformation();
        }

        private void ObservePhysicalDeviceModelFirmwareVersions(IPhysicalDeviceModel[] deviceModels)
        {
            deviceModels?.ForEach(
                device =>
                {
                    // The callback ignores the new version value and recomputes everything from
                    // the collections.
                    PropertyObserverFactory.CreateStatic(
                        device,
                        () => device.FirmwareVersion,
                        _ => OnPhysicalDeviceFirmwareChanged(),
                        false)
                        .Register(this);
                });
        }

        private void SetFirmwareInformation()
        {
            // All three candidate sets are built on each call, even though GetMostRelevantPackages
            // uses only the first non-empty one.
            var packages = GetMostRelevantPackages(
                GetRelevantPhysicalDevicePackages(projectDevicePackageCollection),
                GetRelevantLocalPackageModels(localDevicePackageCollection),
                GetRelevantProjectPackageModels(projectDevicePackageCollection));

            // Returning here leaves TypeName, TypeSuffix and CurrentVersion unchanged rather than
            // cleared.
            if (packages == null || !packages.Any())
            {
                return;
            }

            SetTypeNameAndSuffix(packages);
            SetCurrentVersion(packages);
        }

        private void SetTypeNameAndSuffix(IPackageDeviceModel[] packages)
        {
            if (packages != null && packages.Any())
            {
                var latestPackage = GetLatestFirmware(packages);
                // The display information is looked up by the latest package's id, or by an empty
                // id when no latest package is found; a null result sets both properties to null.
                var latestFirmwareDisplayInformation = packageDisplayInformationService.GetDisplayInformation(latestPackage?.PackageId ?? string.Empty);
                TypeName = latestFirmwareDisplayInformation?.Name;
                TypeSuffix = latestFirmwareDisplayInformation?.Suffix;
            }
        }

        private void SetCurrentVersion(IPackageDeviceModel[] packages)
        {
            if (packages != null && packages.Any())
            {
                // Example: versions whose three-segment strings are "2.1.0", "2.3.0" and "2.1.0"
                // give CurrentVersion "2.1.0, 2.3.0", because Distinct keeps the first occurrence
                // order.
                var firmwareVersions = packages
                    .Select(package => package?.FirmwareVersion.ToThreeSegmentsVersionString())
                    .Distinct();
                CurrentVersion = string.Join(", ", firmwareVersions);
            }
        }

        private void OnLocalPackagesChanged()
        {
            SetFirmwareInformation();
        }

        private void OnProjectPackagesChanged()
        {
            SetFirmwareInformation();
        }

        private void OnPhysicalDeviceFirmwareChanged()
        {
            SetFirmwareInformation();
        }

        private void OnPhysicalDevicesChanged(NotifyCollectionChangedEventArgs eventArgs)
        {
            // Recomputes for every kind of collection change, including removals, before hooking
            // new items.
            OnPhysicalDeviceFirmwareChanged();
            // Only Add events get firmware observers for their new items.
            if (eventArgs.Action == NotifyCollectionChangedAction.Add)
            {
                ObservePhysicalDeviceModelFirmwareVersions(eventArgs.NewItems.OfType<IPhysicalDeviceModel>().ToArray());
            }
        }

        /// <summary>
        /// Keeps the physical devices whose type maps to this MainType, looks up each device's
        /// PackageId in the project collection, drops misses and de-duplicates. Two devices sharing
        /// one package therefore contribute it once. The method returns an empty array rather than
        /// null, so the caller can call Any() directly.
        /// </summary>
        private IPackageDeviceModel[] GetRelevantPhysicalDevicePackages(IProjectDevicePackageCollection projectPackages)
        {
            var physicalDeviceModelPackages = physicalDeviceModels
                ?.Where(device =>
                    MainType.Equals(createDeviceType?.Invoke(device.Type).MainType))
                .ToArray();

            if (physicalDeviceModelPackages != null && physicalDeviceModelPackages.Any() && projectPackages != null)
            {
                return physicalDeviceModelPackages
                    .Select(
                        device =>
                            projectPackages[device.PackageId])
                    .Where(
                        package =>
                            package != null)
                    .Distinct()
                    .ToArray();
            }

            return new IPackageDeviceModel[0];
        }

        private IDevicePackageCollectionQuery<IPackageDeviceModel> GetRelevantLocalPackageModels(IDevicePackageCollectionQuery<IPackageDeviceModel> localPackageQuery)
        {
            // Local packages must match the main type, pass OBVOBEX validation, not be special
            // packages and be compatible with the project type.
            return localPackageQuery.GetDevicesByFilter(package => FilterByMainType(package)
                                                                   && obvobexConfigurationValidator.Validate(package)
                                                                   && !package.IsSpecialDevicePackage
                                                                   && syriTroCompatibilityValidator.IsDeviceModelCompatibleToProjectType(package));
        }

        private IDevicePackageCollectionQuery<IPackageDeviceModel> GetRelevantProjectPackageModels(IDevicePackageCollectionQuery<IPackageDeviceModel> projectPackageQuery)
        {
            // Unlike local packages, project packages are filtered only by main type, with no
            // OBVOBEX, special-package or compatibility check.
            return projectPackageQuery.GetDevicesByFilter(FilterByMainType);
        }

        private bool FilterByMainType(IPackageDeviceModel model)
        {
            return MainType.Equals(createDeviceType?.Invoke(model.Type).MainType);
        }

        /// <summary>
        /// The first non-empty source wins. Example: if no physical device of this main type exists
        /// but two project packages match, both are returned and both versions are listed. If
        /// neither source has a match, only one local package is returned.
        /// </summary>
        private IPackageDeviceModel[] GetMostRelevantPackages(
            IPackageDeviceModel[] physicalDevicesPackages,
            IDevicePackageCollectionQuery<IPackageDeviceModel> relevantLocalPackageModels,
            IDevicePackageCollectionQuery<IPackageDeviceModel> relevantProjectPackageModels)
        {
            // Never null here, because GetRelevantPhysicalDevicePackages returns an empty array
            // instead.
            if (physicalDevicesPackages.Any())
            {
                return physicalDevicesPackages;
            }

            if (relevantProjectPackageModels.Any())
            {
                return relevantProjectPackageModels.ToArray();
            }

            if (relevantLocalPackageModels.Any())
            {
                // Local packages are reduced to a single one, so CurrentVersion then shows one
                // version.
                return new[] { GetLatestHardwareAndFirmware(relevantLocalPackageModels) };
            }

            return new IPackageDeviceModel[0];
        }

        private IPackageDeviceModel GetLatestHardwareAndFirmware(
            IDevicePackageCollectionQuery<IPackageDeviceModel> packageCollection)
        {
            // Called only after Any() has returned true, so Max always has at least one element.
            // Example: hardware indexes 1, 2 and 2 select index 2, and the newer of those two
            // packages is returned.
            int newestHardwareVersionIndex = packageCollection
                .Max(package => package.HardwareIndex);

            return packageCollection
                .GetDevicesByIndex(newestHardwareVersionIndex)
                .GetLatestVersion();
        }

        private IPackageDeviceModel GetLatestFirmware(IPackageDeviceModel[] relevantPackageModels)
        {
            // A single package is returned directly without consulting FirmwareHelper.
            if (relevantPackageModels != null && relevantPackageModels.Length == 1)
            {
                return relevantPackageModels.Single();
            }

            return FirmwareHelper.GetLatestPackage(relevantPackageModels);
        }

        private bool ShouldShowPackage(IPackageDeviceModel package)
        {
            return obvobexConfigurationValidator.Validate(package)
                && !package.IsSpecialDevicePackage;
        }
    }
}
