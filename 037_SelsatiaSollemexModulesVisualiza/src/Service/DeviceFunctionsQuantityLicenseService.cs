/*
 * Tracks how many functions a physical device has against how many it may have, and publishes the
 * count, the limit and a status as bindable properties. The constructor reads four limits into a
 * dictionary: the package's free count, the add-on amounts for the M and L extension packages, and
 * the absolute maximum. It then observes the device's function collection. When the device's
 * package supports the feature, it also observes the license collection and the paired-device
 * list. License or pairing changes re-check which extension licenses exist and then refresh
 * counts, while function changes only refresh counts; UpdateValues must run after
 * licensedFunctions is filled, because every limit is read from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.Visualization.Service
{
    public class DeviceFunctionsQuantityLicenseService : NotifyBindableBase, IDeviceFeatureLicenseService, INotifyPropertyChanged
    {
        private const string VendorId = "selsatia";
        private const string DomainId = "device_feature_extension";
        private const string FeatureFree = "no_license";
        private const string FeatureX1MId = "x1_package_m";
        private const string FeatureX1LId = "x1_package_l";
        private const string FeatureMax = "maxed_out";
        private const string FeatureItemId = "functions";
        /// <summary>
        /// Distance below the current limit at which the status becomes AlmostReached; with a limit
        /// of 50, counts from 40 upward qualify.
        /// </summary>
        private const int Threshold = 10;

        private readonly IPhysicalDeviceModel physicalDeviceModel;
        private readonly ILicenseModelService licenseModelService;
        /// <summary>
        /// Keyed by the feature constants above; it always holds exactly these four entries, so
        /// lookups by those keys cannot miss.
        /// </summary>
        private readonly IDictionary<string, int> licensedFunctions;
        private readonly IObservableCollection<IFunctionModel> deviceFunctions;

        /// <summary>
        /// Set only in UpdateValues when SupportsFeature is true; otherwise both stay false for the
        /// object's lifetime.
        /// </summary>
        private bool containsPackageM;
        private bool containsPackageL;

        /// <summary>
        /// ctor to check if device has function licensing
        /// </summary>
        public DeviceFunctionsQuantityLicenseService(IPhysicalDeviceModel physicalDevice,
            IFunctionService functionService,
            IAvailableDevicePackageCollection availableDevicePackageCollection,
            IFeatureService featureService,
            IExtensionPackageMetaInformationProvider extensionPackageMetaInformationProvider,
            ILicenseModelService licenseModelService,
            IDevicesCollectionProvider devicesCollectionProvider)
        {
            this.physicalDeviceModel = physicalDevice;

            // Decides whether licenses matter at all; when false, the limit is always the absolute
            // maximum and licenseModelService is never assigned.
            SupportsFeature = ReceiveFeatureSupport(availableDevicePackageCollection, physicalDevice, featureService);
            deviceFunctions = functionService.GetDeviceFunctions(physicalDevice);

            CurrentCount = deviceFunctions.Count();

            new CollectionObserverFactory().Observe(deviceFunctions)
                .OnChangeDo(UpdateUsedFunctions)
                .Register(this);

            licensedFunctions = new[]
                {
                    new { Key=FeatureFree, Value=ReceiveUnlicensedFunctionsCount(availableDevicePackageCollection, physicalDevice)},
                    new { Key=FeatureX1MId, Value=extensionPackageMetaInformationProvider.GetFeatureInfo(FeatureX1MId, FeatureItemId)},
                    new { Key=FeatureX1LId, Value=extensionPackageMetaInformationProvider.GetFeatureInfo(FeatureX1LId, FeatureItemId)},
                    new { Key=FeatureMax, Value=ReceiveMaximumFunctionsCount(availableDevicePackageCollection, physicalDevice)}
                }
                .ToDictionary(entry => entry.Key, entry => entry.Value);

            // licenseModelService is stored only in this branch, which is why UpdateValues guards
            // every use of it with SupportsFeature.
            if (SupportsFeature)
            {
                this.licenseModelService = licenseModelService;
                var licenses = this.licenseModelService.Licenses;

                new CollectionObserverFactory().Observe(licenses)
                    .OnChangeDo(UpdateUsedLicense)
                    .Register(this);

                var pairedDevices = devicesCollectionProvider.GetAllPairedDevices();

                // Both subscriptions share UpdateUsedLicense, which tells license changes from
                // device changes by the type of the changed items.
                new CollectionObserverFactory().Observe(pairedDevices)
                    .OnChangeDo(UpdateUsedLicense)
                    .Register(this);
            }

            // Computes the initial license flags, count, limit and status so that bindings have
            // values before any collection changes.
            UpdateValues();
        }

        #region properties

        public bool SupportsFeature { get; }

        public int AbsoluteMax => licensedFunctions[FeatureMax];

        public DeviceFeatureQuantityStatus CountStatus
        {
            get => Get<DeviceFeatureQuantityStatus>();
            private set => Set(value);
        }

        public int CurrentCount
        {
            get => Get<int>();
            private set => Set(value);
        }

        public int CurrentMax
        {
            get => Get<int>();
            private set => Set(value);
        }

        #endregion

        #region init helper functions

        private static bool ReceiveFeatureSupport(IAvailableDevicePackageCollection availableDevicePackageCollection, IPhysicalDeviceModel physicalDevice, IFeatureService featureService)
        {
            var package = availableDevicePackageCollection[physicalDevice.PackageId];
            // Blocks on the asynchronous availability check; a package missing from the collection
            // means no support.
            return package != null && featureService.IsFeatureAvailable(package, FeatureEnum.LicensableFunctionsQuantitySupport).Result;
        }

        private static int ReceiveMaximumFunctionsCount(IAvailableDevicePackageCollection availableDevicePackageCollection, IPhysicalDeviceModel physicalDevice)
        {
            return ReceiveFunctionsCount(availableDevicePackageCollection, physicalDevice, visu => visu.FunctionsPerProject);
        }

        private static int ReceiveUnlicensedFunctionsCount(IAvailableDevicePackageCollection availableDevicePackageCollection, IPhysicalDeviceModel physicalDevice)
        {
            return ReceiveFunctionsCount(availableDevicePackageCollection, physicalDevice, visu => visu.UnlicensedMaxFunctionCount);
        }

        /// <summary>
        /// Looks up the device's package, takes the first sub-device whose applications include the
        /// Visu type and applies evaluate to its visualization model; a missing package or no such
        /// sub-device yields 0.
        /// </summary>
        private static int ReceiveFunctionsCount(IAvailableDevicePackageCollection availableDevicePackageCollection, IPhysicalDeviceModel physicalDevice, Func<IPackageVisualizationApplicationModel, int> evaluate)
        {
            var package = availableDevicePackageCollection[physicalDevice.PackageId];
            if (package == null)
            {
                return 0;
            }

            var visu = package.SubDevices.FirstOrDefault(device => device.Applications?.ApplicationTypes.Contains(ApplicationType.Visu) ?? false);
            if (visu == null)
            {
                return 0;
            }

            return evaluate(visu.Applications.Visualization);
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Recomputes only when a changed license matches this device's MAC and one of the two
        /// extension features, or when a paired device with this MAC was added or removed; other
        /// changes are ignored.
        /// </summary>
        private void UpdateUsedLicense(NotifyCollectionChangedEventArgs args)
        {
            var licenses = args.NewItems?.OfType<ILicenseModel>();
            if (ContainsNecessaryLicenses(licenses) || ContainsNecessaryLicenses(args.OldItems?.OfType<ILicenseModel>()))
            {
                UpdateValues();
                return;
            }

            var pairedDevices = args.NewItems?.OfType<IPhysicalDeviceModel>();
            if (ContainsNecessaryDevices(pairedDevices) || ContainsNecessaryDevices(args.OldItems?.OfType<IPhysicalDeviceModel>()))
            {
                UpdateValues();
            }
        }

        private bool ContainsNecessaryLicenses(IEnumerable<ILicenseModel> licenses)
        {
            if (licenses == null)
            {
                return false;
            }

            return licenses.Any(license => license.Mac.Equals(physicalDeviceModel.MacAddress) && (license.Feature.Equals(FeatureX1MId) || license.Feature.Equals(FeatureX1LId)));
        }

        private bool ContainsNecessaryDevices(IEnumerable<IPhysicalDeviceModel> pairedDevices)
        {
            if (pairedDevices == null)
            {
                return false;
            }

            // A paired device without a MAC address never matches.
            return pairedDevices.Any(device => device.MacAddress?.Equals(physicalDeviceModel.MacAddress) ?? false);
        }

        private void UpdateUsedFunctions(NotifyCollectionChangedEventArgs args)
        {
            UpdateCountValues();
        }

        #endregion

        #region value update

        /// <summary>
        /// License flags are refreshed before counts because CalculateCurrentMax reads them.
        /// </summary>
        private void UpdateValues()
        {
            if (SupportsFeature)
            {
                containsPackageM = licenseModelService.IsLicenseExisting(physicalDeviceModel, DomainId, FeatureX1MId, VendorId);
                containsPackageL = licenseModelService.IsLicenseExisting(physicalDeviceModel, DomainId, FeatureX1LId, VendorId);
            }

            UpdateCountValues();
        }

        private void UpdateCountValues()
        {
            CurrentCount = deviceFunctions.Count();

            if (SupportsFeature)
            {
                CurrentMax = CalculateCurrentMax();

                // The first matching check wins. Take free 20, M 10 and absolute 100, with only M
                // licensed, so the limit is 30. A count of 35 is not MaxReached, because 35 is
                // below 100, but it is Exceeded, because 35 is above 30 and 30 is below 100.
                CountStatus = IsMaxReached() ? DeviceFeatureQuantityStatus.MaxReached
                    : IsExceeded() ? DeviceFeatureQuantityStatus.Exceeded
                    : IsReached() ? DeviceFeatureQuantityStatus.Reached
                    : IsAlmostReached() ? DeviceFeatureQuantityStatus.AlmostReached
                    : DeviceFeatureQuantityStatus.Ok;
            }
            else
            {
                CurrentMax = AbsoluteMax;
                // Without feature support the status has only two outcomes, and a count at or
                // above the absolute maximum is MaxReached.
                CountStatus = CurrentCount < CurrentMax ? DeviceFeatureQuantityStatus.Ok : DeviceFeatureQuantityStatus.MaxReached;
            }
        }

        /// <summary>
        /// With only M licensed the limit is the free count plus M's amount, with only L it is the
        /// free count plus L's amount, with both it is the absolute maximum, and with neither it is
        /// the free count. For example, free 20 with M 30 gives 50.
        /// </summary>
        private int CalculateCurrentMax()
        {
            if (!containsPackageL && containsPackageM)
            {
                return licensedFunctions[FeatureFree] + licensedFunctions[FeatureX1MId];
            }

            if (!containsPackageM && containsPackageL)
            {
                return licensedFunctions[FeatureFree] + licensedFunctions[FeatureX1LId];
            }

            return containsPackageL && containsPackageM ? licensedFunctions[FeatureMax] : licensedFunctions[FeatureFree];
        }

        #endregion

        #region calculation logic

        private bool IsMaxReached()
        {
            // Requires the limit itself to have reached the absolute maximum, so a count at the
            // maximum under a smaller license falls through to Exceeded instead.
            return CurrentCount >= AbsoluteMax && CurrentMax >= AbsoluteMax;
        }

        private bool IsExceeded()
        {
            return CurrentCount > CurrentMax && CurrentMax < AbsoluteMax;
        }

        private bool IsReached()
        {
            return CurrentCount == CurrentMax && CurrentMax < AbsoluteMax;
        }

        private bool IsAlmostReached()
        {
            // Never reported once both packages are licensed, even when the count is close to the
            // limit.
            return CurrentCount >= CurrentMax - Threshold && (!containsPackageM || !containsPackageL);
        }

        #endregion
    }
}
