/*
 * Tracks how many KNX and VAR datapoints a physical device uses against how many it may have, and
 * publishes the count, the limit that applies and a status as bindable properties. The constructor
 * reads the device's enabled KNX group-address and VAR channels from a repository and takes their
 * datapoint collections. It also builds a table of limits from the device package and the
 * extension package metadata. Any change to either datapoint collection recomputes only the count
 * and status. When the device package supports licensable datapoint quantity, relevant license or
 * paired-device changes also query again which of the M and L licenses exist.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Service
{
    public class DeviceDatapointsQuantityLicenseService : NotifyBindableBase, IDeviceFeatureLicenseService
    {
        /// <summary>
        /// VendorId, DomainId and the M and L feature ids are passed to IsLicenseExisting. All four
        /// feature ids key licensedDatapoints, and FeatureItemId goes with the M and L ids to
        /// GetFeatureInfo.
        /// </summary>
        private const string VendorId = "selsatia";
        private const string DomainId = "device_feature_extension";
        private const string FeatureFree = "no_license";
        private const string FeatureX1MId = "x1_package_m";
        private const string FeatureX1LId = "x1_package_l";
        private const string FeatureMax = "maxed_out";
        private const string FeatureItemId = "datapoints";

        /// <summary>
        /// The distance below CurrentMax from which the status changes to AlmostReached.
        /// </summary>
        private const int Threshold = 20;

        private readonly IPhysicalDeviceModel physicalDeviceModel;
        private readonly ILicenseModelService licenseModelService;
        /// <summary>
        /// Limits keyed by FeatureFree, FeatureX1MId, FeatureX1LId and FeatureMax: the base count
        /// without licence, the amounts read for the M and L packages, and the absolute maximum. It
        /// is filled once in the constructor and read by CalculateCurrentMax and AbsoluteMax.
        /// </summary>
        private readonly IDictionary<string, int> licensedDatapoints;
        /// <summary>
        /// Taken from the repository and observed for changes; when no matching channel exists an
        /// empty collection is used, so counting and observing still work.
        /// </summary>
        private readonly IObservableCollection<IKnxDataPointModel> knxDatapoints;
        private readonly IObservableCollection<IInternalDataPointModel> varDatapoints;

        /// <summary>
        /// Results of IsLicenseExisting, refreshed only in UpdateValues and only when
        /// SupportsFeature is true; otherwise they stay false.
        /// </summary>
        private bool containsPackageM;
        private bool containsPackageL;

        public DeviceDatapointsQuantityLicenseService(IPhysicalDeviceModel physicalDevice, IRepositoryFactory repositoryFactory, IAvailableDevicePackageCollection availableDevicePackageCollection,
            IFeatureService featureService, IExtensionPackageMetaInformationProvider extensionPackageMetaInformationProvider,
            ILicenseModelService licenseModelService, IDevicesCollectionProvider devicesCollectionProvider)
        {
            this.physicalDeviceModel = physicalDevice;
            // Computed first because it decides below whether the license service is kept and
            // observed at all.
            this.SupportsFeature = ReceiveFeatureSupport(availableDevicePackageCollection, physicalDevice, featureService);

            using (var repository = repositoryFactory.CreateRepository())
            {
                // Materialised so the two lookups below scan one channel list instead of running
                // the repository queries again for each.
                var channels = ReceiveRelatedChannels(repository, physicalDevice)?.ToArray();

                if (channels != null)
                {
                    this.knxDatapoints = ReceiveKnxDatapoints(repository, channels);
                    this.varDatapoints = ReceivVarDatapoints(repository, channels);
                }
            }

            this.CurrentCount = this.knxDatapoints.Count() + this.varDatapoints.Count();

            new CollectionObserverFactory()
                .Observe(this.knxDatapoints)
                    .OnChangeDo(this.UpdateUsedDatapoints)
                    .Register(this);

            new CollectionObserverFactory()
                .Observe(this.varDatapoints)
                    .OnChangeDo(this.UpdateUsedDatapoints)
                    .Register(this);

            // The free and maximum values come from the IO sub-device's stack in the device
            // package and are 0 when the package or such a sub-device is missing.
            this.licensedDatapoints = new[]
            {
                new { Key = FeatureFree, Value = ReceiveUnlicensedDatapointsCount(availableDevicePackageCollection,physicalDevice)},
                new { Key = FeatureX1MId, Value = extensionPackageMetaInformationProvider.GetFeatureInfo(FeatureX1MId, FeatureItemId)},
                new { Key = FeatureX1LId, Value = extensionPackageMetaInformationProvider.GetFeatureInfo(FeatureX1LId, FeatureItemId)},
                new { Key = FeatureMax, Value = ReceiveMaximumDatapointsCount(availableDevicePackageCollection, physicalDevice)}
            }.ToDictionary(entry => entry.Key, entry => entry.Value);

            if (this.SupportsFeature)
            {
                // The service is stored only here, which is why UpdateValues checks
                // SupportsFeature before calling it.
                this.licenseModelService = licenseModelService;

                var licenses = this.licenseModelService.Licenses;

                // Both the license collection and the paired devices route to UpdateUsedLicense,
                // which filters out changes unrelated to this device.
                new CollectionObserverFactory()
                    .Observe(licenses)
                        .OnChangeDo(this.UpdateUsedLicense)
                        .Register(this);

                var physicalDevices = devicesCollectionProvider.GetAllPairedDevices();

                new CollectionObserverFactory()
                    .Observe(physicalDevices)
                        .OnChangeDo(this.UpdateUsedLicense)
                        .Register(this);
            }

            // Runs last because CalculateCurrentMax and AbsoluteMax read licensedDatapoints, which
            // must already be filled.
            this.UpdateValues();
        }

        /// <summary>
        /// Channels are matched only when enabled: KNX ones by type URN, VAR ones by logical name.
        /// </summary>
        private static readonly Predicate<IChannelModel> KnxChannelIdentifier = channel => "de.selsatia.schema.channels.KnxGaChannel".Equals(channel.TypeUrn) && channel.Enabled;

        private static readonly Predicate<IChannelModel> VarChannelIdentifier = channel => "VAR-Channel".Equals(channel.LogicalName) && channel.Enabled;

        /// <summary>
        /// Yields every enabled KNX or VAR channel of every sub-device; a null sub-device or
        /// channel collection is skipped, so a device without them yields nothing.
        /// </summary>
        private static IEnumerable<IChannelModel> ReceiveRelatedChannels(IRepository repository, IPhysicalDeviceModel physicalDevice)
        {
            var subDevices = repository.GetChildCollection<ISubDeviceModel>(physicalDevice, QualifiedName.SubDevices);

            if (subDevices != null)
            {
                foreach (var subDevice in subDevices)
                {
                    var channels = repository.GetChildCollection<IChannelModel>(subDevice, QualifiedName.Channels);

                    if (channels != null)
                    {
                        foreach (var channel in channels.Where(channel => KnxChannelIdentifier(channel) || VarChannelIdentifier(channel)))
                        {
                            yield return channel;
                        }
                    }
                }
            }
        }

        private static IObservableCollection<IKnxDataPointModel> ReceiveKnxDatapoints(IRepository repository, params IChannelModel[] channels)
        {
            return ReceiveDatapoints<IKnxDataPointModel>(repository, QualifiedName.KnxDataPoints, KnxChannelIdentifier, channels);
        }

        private static IObservableCollection<IInternalDataPointModel> ReceivVarDatapoints(IRepository repository, params IChannelModel[] channels)
        {
            return ReceiveDatapoints<IInternalDataPointModel>(repository, QualifiedName.InternalDataPoints, VarChannelIdentifier, channels);
        }

        private static IObservableCollection<TDatapoint> ReceiveDatapoints<TDatapoint>(IRepository repository,
            QualifiedName qualifiedName, Predicate<IChannelModel> identify, IEnumerable<IChannelModel> channels)
            where TDatapoint : class, IDataPointModel
        {
            // Only the first matching channel is used, so datapoints on any further channel of the
            // same kind are not counted.
            var channel = channels.FirstOrDefault(identify.Invoke);

            if (channel == null)
            {
                return new SelsatiaObservableCollection<TDatapoint>();
            }

            return repository.GetChildCollection<TDatapoint>(channel, qualifiedName);
        }

        private static bool ReceiveFeatureSupport(IAvailableDevicePackageCollection availableDevicePackageCollection,
            IPhysicalDeviceModel physicalDevice, IFeatureService featureService)
        {
            var packageModel = availableDevicePackageCollection[physicalDevice.PackageId];
            // Result blocks until the feature check completes; a package id not found in the
            // collection means no support.
            return packageModel != null && featureService.IsFeatureAvailable(packageModel, FeatureEnum.LicensableDatapointsQuantitySupport).Result;
        }

        private static int ReceiveMaximumDatapointsCount(IAvailableDevicePackageCollection availableDevicePackageCollection, IPhysicalDeviceModel physicalDevice)
        {
            return ReceiveDatapointsCount(availableDevicePackageCollection, physicalDevice, deviceStack => deviceStack.DataPointsPerDevice);
        }

        private static int ReceiveUnlicensedDatapointsCount(IAvailableDevicePackageCollection availableDevicePackageCollection, IPhysicalDeviceModel physicalDevice)
        {
            return ReceiveDatapointsCount(availableDevicePackageCollection, physicalDevice, deviceStack => deviceStack.UnlicensedMaxDatapointCount);
        }

        private static int ReceiveDatapointsCount(IAvailableDevicePackageCollection availableDevicePackageCollection,
            IPhysicalDeviceModel physicalDevice, Func<IPackageDeviceStackApplicationModel, int> evaluate)
        {
            var packageModel = availableDevicePackageCollection[physicalDevice.PackageId];

            if (packageModel != null)
            {
                // The first sub-device whose applications list the IO type supplies the stack; the
                // == true comparison treats null Applications as no match.
                var subDeviceModel = packageModel.SubDevices.FirstOrDefault(device => device.Applications?.ApplicationTypes.Contains(ApplicationType.IO) == true);

                if (subDeviceModel != null)
                {
                    return evaluate(subDeviceModel.Applications.DeviceStack);
                }
            }

            // Returning 0 for the maximum makes AbsoluteMax 0, so without licence support any
            // count, even 0, is reported as MaxReached.
            return 0;
        }


        /// <summary>
        /// Events from licenses and from paired devices both arrive here, and OfType separates
        /// them. A Reset event carries null NewItems and OldItems, so it triggers no update.
        /// </summary>
        private void UpdateUsedLicense(NotifyCollectionChangedEventArgs args)
        {
            var newLicenses = args.NewItems?.OfType<ILicenseModel>();
            var oldLicenses = args.OldItems?.OfType<ILicenseModel>();

            var newDevices = args.NewItems?.OfType<IPhysicalDeviceModel>();
            var oldDevices = args.OldItems?.OfType<IPhysicalDeviceModel>();

            if (this.ContainsNecessaryLicenses(newLicenses) || this.ContainsNecessaryLicenses(oldLicenses) ||
                this.ContainsNecessaryDevices(newDevices) || this.ContainsNecessaryDevices(oldDevices))
            {
                this.UpdateValues();
            }
        }

        private bool ContainsNecessaryLicenses(IEnumerable<ILicenseModel> licenses)
        {
            // Matches on this device's MAC and on the M or L feature only; vendor and domain are
            // checked later by IsLicenseExisting.
            return licenses != null &&
                   licenses.Any(license => license.Mac.Equals(this.physicalDeviceModel.MacAddress) &&
                                           (license.Feature.Equals(FeatureX1MId) || license.Feature.Equals(FeatureX1LId)));
        }

        private bool ContainsNecessaryDevices(IEnumerable<IPhysicalDeviceModel> pairedDevices)
        {
            // A paired device with a null MAC counts as no match.
            return pairedDevices != null && pairedDevices.Any(device => device.MacAddress?.Equals(this.physicalDeviceModel.MacAddress) ?? false);
        }

        private void UpdateUsedDatapoints(NotifyCollectionChangedEventArgs args)
        {
            // Datapoint changes cannot change licenses, so the license flags are not queried
            // again.
            this.UpdateCountValues();
        }

        public bool SupportsFeature { get; }

        /// <summary>
        /// The stack's DataPointsPerDevice value, fixed at construction.
        /// </summary>
        public int AbsoluteMax => this.licensedDatapoints[FeatureMax];

        public DeviceFeatureQuantityStatus CountStatus
        {
            get => this.Get<DeviceFeatureQuantityStatus>(nameof(CountStatus));
            private set => this.Set(value, nameof(CountStatus));
        }

        public int CurrentCount
        {
            get => this.Get<int>(nameof(CurrentCount));
            private set => this.Set(value, nameof(CurrentCount));
        }

        public int CurrentMax
        {
            get => this.Get<int>(nameof(CurrentMax));
            private set => this.Set(value, nameof(CurrentMax));
        }

        private void UpdateValues()
        {
            if (this.SupportsFeature)
            {
                // Each call asks the service again; the cached flags are then used by
                // CalculateCurrentMax and IsAlmostReached.
                containsPackageM = this.licenseModelService.IsLicenseExisting(this.physicalDeviceModel, DomainId, FeatureX1MId, VendorId);
                containsPackageL = this.licenseModelService.IsLicenseExisting(this.physicalDeviceModel, DomainId, FeatureX1LId, VendorId);
            }

            this.UpdateCountValues();
        }

        private void UpdateCountValues()
        {
            // Recounted from both collections on every update rather than adjusted by the changed
            // items.
            this.CurrentCount = this.knxDatapoints.Count() + this.varDatapoints.Count();

            if (this.SupportsFeature)
            {
                this.CurrentMax = this.CalculateCurrentMax();

                // The order of these checks matters. MaxReached is tested first so that reaching the
                // absolute maximum wins over Exceeded and Reached. AlmostReached is only considered once
                // the count is below CurrentMax.
                this.CountStatus = this.IsMaxReached() ?
                    DeviceFeatureQuantityStatus.MaxReached :
                    this.IsExceeded() ?
                        DeviceFeatureQuantityStatus.Exceeded :
                        this.IsReached() ?
                            DeviceFeatureQuantityStatus.Reached :
                            this.IsAlmostReached() ?
                                DeviceFeatureQuantityStatus.AlmostReached :
                                DeviceFeatureQuantityStatus.Ok;
            }
            else
            {
                // Without licence support there is no package logic. The absolute maximum is the
                // only limit, and any count at or above it is MaxReached.
                this.CurrentMax = this.AbsoluteMax;
                this.CountStatus = this.CurrentCount < this.CurrentMax ?
                    DeviceFeatureQuantityStatus.Ok :
                    DeviceFeatureQuantityStatus.MaxReached;
            }
        }

        /// <summary>
        /// Example with free 100, M 50, L 150, maximum 300: no package gives 100, M alone 150, L
        /// alone 250, and both give 300 rather than a sum. With L present, M's amount is ignored
        /// unless both are licensed.
        /// </summary>
        private int CalculateCurrentMax()
        {
            if (containsPackageL && containsPackageM)
            {
                return this.licensedDatapoints[FeatureMax];
            }

            if (!containsPackageL)
            {
                if (!containsPackageM)
                {
                    return this.licensedDatapoints[FeatureFree];
                }

                return this.licensedDatapoints[FeatureFree] + this.licensedDatapoints[FeatureX1MId];
            }

            return this.licensedDatapoints[FeatureFree] + this.licensedDatapoints[FeatureX1LId];
        }

        private bool IsMaxReached()
        {
            // This is true only when the count has hit the absolute maximum and the licensed limit
            // is no lower than it. While a smaller licence limit applies, going past the maximum
            // is reported as Exceeded instead.
            return this.CurrentCount >= this.AbsoluteMax && !(this.CurrentMax < this.AbsoluteMax);
        }

        private bool IsExceeded()
        {
            // Only applies while a licence limit below the absolute maximum is in force: with
            // CurrentMax 150 and AbsoluteMax 300, a count of 151 or even 300 is Exceeded.
            return this.CurrentCount > this.CurrentMax && this.CurrentMax < this.AbsoluteMax;
        }

        private bool IsReached()
        {
            // Exact equality; a count above CurrentMax was already caught as Exceeded. With
            // CurrentMax 150 and AbsoluteMax 300, a count of 150 is Reached.
            return this.CurrentCount == this.CurrentMax && this.CurrentMax < this.AbsoluteMax;
        }

        private bool IsAlmostReached()
        {
            // With CurrentMax 150 this holds from a count of 130 upward. Once both packages are
            // licensed it is never true, and since CurrentMax then equals AbsoluteMax, the status
            // goes from Ok straight to MaxReached.
            return this.CurrentCount >= (this.CurrentMax - Threshold) && (!containsPackageM || !containsPackageL);
        }
    }
}
