/*
 * Builds the license items shown for device feature licenses and keeps them current. LicenseItems
 * fills its collection on first read through GetDeviceFeatureLicenseItems, which keeps only
 * licenses of one fixed vendor and domain. Licenses whose MAC belongs to a capable device are
 * grouped under that device; the rest become unassigned items. Building also registers observers
 * on the device and license collections, and on each capable device's MAC and its services'
 * CurrentCount and CurrentMax. Any observed change calls ReInitialize, which releases the
 * observers and refills the same collection. Closing a project drops the collection, so the next
 * read builds it again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Licensing.ViewModels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;


namespace Selsatia.Sollemex.Core.Licensing.Services
{
    public class DeviceFeatureLicenseInformationProvider : NotifyBindableBase, IDeviceFeatureLicenseInformationProvider
    {
        private const string LicenseVendor = "selsatia";
        private const string LicenseDomain = "device_feature_extension";
        /// <summary>
        /// A null license, vendor or domain fails the check through the null-conditional access.
        /// string.Equals(object) compares ordinally, so case must match exactly.
        /// </summary>
        private static readonly Predicate<ILicenseModel> IsVendorAndDomainMatching = license => LicenseVendor.Equals(license?.Vendor) && LicenseDomain.Equals(license?.Domain);
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly ILicenseModelService licenseModelService;
        private readonly Func<IPhysicalDeviceModel, ILicenseModel[], string, IDeviceFeatureLicenseItemViewModel> itemViewModelCreator;
        private readonly IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory;
        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;
        /// <summary>
        /// Holds each device's feature services, so repeated rebuilds reuse them instead of asking
        /// the factory again. Entries are added in GetDeviceFeatureServices and are not removed by
        /// ReInitialize or OnProjectClosing.
        /// </summary>
        private readonly Dictionary<IPhysicalDeviceModel, IEnumerable<IDeviceFeatureLicenseService>> deviceFeatureServiceList;
        /// <summary>
        /// Null until LicenseItems is first read and again after project closing. ReInitialize
        /// refills it only while it is non-null.
        /// </summary>
        private SelsatiaObservableCollection<ILicenseItemViewModel> licenseItems;

        public DeviceFeatureLicenseInformationProvider(IDevicesCollectionProvider devicesCollectionProvider, IEventAggregator eventAggregator, ILicenseModelService licenseModelService, Func<IPhysicalDeviceModel, ILicenseModel[], string, IDeviceFeatureLicenseItemViewModel> itemViewModelCreator, IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory, IProjectDevicePackageCollection projectDevicePackageCollection)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.licenseModelService = licenseModelService;
            this.itemViewModelCreator = itemViewModelCreator;
            this.deviceFeatureLicenseServiceFactory = deviceFeatureLicenseServiceFactory;
            this.projectDevicePackageCollection = projectDevicePackageCollection;

            // Closing drops the items and observers, so a later project does not see stale devices
            // or licenses.
            eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(args => this.OnProjectClosing());
            this.deviceFeatureServiceList = new Dictionary<IPhysicalDeviceModel, IEnumerable<IDeviceFeatureLicenseService>>();
        }

        /// <summary>
        /// Later reads return the same instance. ReInitialize clears and refills it in place, so
        /// bound views keep a single reference.
        /// </summary>
        public IObservableCollection<ILicenseItemViewModel> LicenseItems => licenseItems ?? (licenseItems = new SelsatiaObservableCollection<ILicenseItemViewModel> { GetDeviceFeatureLicenseItems() });
        private static string GetLicenseIdentification(ILicenseModel license)
        {
            // For example, vendor "selsatia", domain "device_feature_extension", feature "A" and
            // MAC "M" give "selsatia.device_feature_extension.A.M".
            return string.Format("{0}.{1}.{2}.{3}", license.Vendor, license.Domain, license.Feature, license.Mac);
        }

        private IEnumerable<ILicenseItemViewModel> GetDeviceFeatureLicenseItems()
        {
            var physicalDevices = devicesCollectionProvider.GetAllPhysicalDevices();
            // Adding or removing a device rebuilds every item. ReInitialize releases these
            // observers before calling this method again, so rebuilds do not stack registrations.
            new CollectionObserverFactory().Observe(physicalDevices).OnChangeDo(this.OnCollectionChanged).Register(this);
            var licenses = this.licenseModelService.Licenses;
            new CollectionObserverFactory().Observe(licenses).OnChangeDo(this.OnCollectionChanged).Register(this);

            var itemList = new List<ILicenseItemViewModel>();

            var vendorDomainLicenses = licenses.Where(IsVendorAndDomainMatching.Invoke).ToArray();

            // Devices whose package offers neither the licensable functions nor the licensable
            // datapoints feature are left out. Their licenses end up in the unassigned group below.
            var deviceFeatureCapableDevices = physicalDevices.Where(DeviceSupportsLicensableFeatures).ToArray();

            foreach (var physicalDeviceModel in deviceFeatureCapableDevices)
            {
                // Here the MAC comparison has no null or empty guard, unlike
                // CheckMacAddressesMatching.
                itemList.AddRange(this.HandleDevice(physicalDeviceModel, vendorDomainLicenses.Where(license => license.Mac.Equals(physicalDeviceModel.MacAddress)).ToArray()));
            }

            // This includes licenses whose MAC matches a device that lacks the licensable
            // features, because only capable devices are passed in.
            var unassignedLicenses = GetUnassignedGroupedLicenses(vendorDomainLicenses, deviceFeatureCapableDevices);

            foreach (var groupedLicenses in unassignedLicenses.Values)
            {
                itemList.Add(this.CreateItemFromLicenses(groupedLicenses.ToArray()));
            }

            // Registration happens after the items are built. A change during the build itself is
            // therefore not observed.
            this.RegisterForDeviceChanges(deviceFeatureCapableDevices);

            return itemList;
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            // The event arguments are ignored. Any change rebuilds the whole list.
            this.ReInitialize();
        }

        private ILicenseItemViewModel CreateItemFromLicenses(ILicenseModel[] groupedLicenses, IPhysicalDeviceModel physicalDevice = null)
        {
            // Unassigned items get a null device. All grouped items get an empty name.
            return this.itemViewModelCreator.Invoke(physicalDevice, groupedLicenses, string.Empty);
        }

        private IEnumerable<ILicenseItemViewModel> HandleDevice(IPhysicalDeviceModel physicalDeviceModel, ILicenseModel[] deviceFeatureLicenses)
        {
            // When a device is over its limit, one extra item with no licenses comes first, ahead
            // of the device's grouped license items.
            if (this.IsLicenseMissing(physicalDeviceModel))
            {
                // Device is missing generated licenses
                yield return this.itemViewModelCreator.Invoke(physicalDeviceModel, new ILicenseModel[0], Resources.Resources.LicensesDeviceFeatureNameForMissing);
            }

            var licenseIdentificationDictionary = GetLicensesGroupedByIdentifier(deviceFeatureLicenses);
            foreach (var groupedLicenses in licenseIdentificationDictionary.Values)
            {
                yield return this.CreateItemFromLicenses(groupedLicenses.ToArray(), physicalDeviceModel);
            }
        }

        private IEnumerable<IDeviceFeatureLicenseService> GetDeviceFeatureServices(IPhysicalDeviceModel physicalDeviceModel)
        {
            if (deviceFeatureServiceList.ContainsKey(physicalDeviceModel))
            {
                // Device already handled
                return deviceFeatureServiceList[physicalDeviceModel];
            }

            // The factory's indexer is a lazy iterator. ToArray runs it once, so the cached
            // sequence does not rerun the factory each time it is enumerated.
            var deviceFeatureServices = this.deviceFeatureLicenseServiceFactory[physicalDeviceModel].ToArray();
            // Create new device feature services and add to the dictionary
            deviceFeatureServiceList.Add(physicalDeviceModel, deviceFeatureServices);

            return deviceFeatureServices;
        }

        private bool CheckMacAddressesMatching(IPhysicalDeviceModel device, ILicenseModel license)
        {
            // A device or license with a null or empty MAC never counts as a match. Such licenses
            // stay unassigned.
            return !string.IsNullOrEmpty(device?.MacAddress) && !string.IsNullOrEmpty(license?.Mac.ToString()) && license.Mac.Equals(device.MacAddress);
        }

        private IDictionary<string, ICollection<ILicenseModel>> GetUnassignedGroupedLicenses(ILicenseModel[] licenseModels, params IPhysicalDeviceModel[] physicalDevices)
        {
            // For example, with devices at MACs "M1" and "M2", a license for "M3" is kept, while
            // one for "M1" is dropped.
            var unassignedLicenses = licenseModels.Where(license => !physicalDevices.Any(device => this.CheckMacAddressesMatching(device, license))).ToArray();
            return GetLicensesGroupedByIdentifier(unassignedLicenses);
        }

        /// <summary>
        /// Licenses with the same key are merged into one list, so duplicates make a single item.
        /// For example, two licenses for feature "A" on MAC "M" both get the key
        /// "selsatia.device_feature_extension.A.M". Dictionary insertion order decides the item
        /// order.
        /// </summary>
        private IDictionary<string, ICollection<ILicenseModel>> GetLicensesGroupedByIdentifier(ILicenseModel[] licenseModels)
        {
            IDictionary<string, ICollection<ILicenseModel>> licenseDictionary = new Dictionary<string, ICollection<ILicenseModel>>();
            foreach (var unassignedLicense in licenseModels)
            {
                // Group licenses by Vendor.Domain.Feature.Mac
                var identification = GetLicenseIdentification(unassignedLicense);
                if (!licenseDictionary.ContainsKey(identification))
                {
                    licenseDictionary.Add(identification, new List<ILicenseModel>(new[] { unassignedLicense }));
                }
                else
                {
                    licenseDictionary[identification].Add(unassignedLicense);
                }
            }

            return licenseDictionary;
        }

        private void RegisterForDeviceChanges(IPhysicalDeviceModel[] physicalDeviceModels)
        {
            physicalDeviceModels.ForEach(device =>
            {
                // License assignment depends on the MAC, so a MAC change rebuilds the items.
                PropertyObserverFactory.CreateStatic(device, () => device.MacAddress, m => this.ReInitialize()).Register(this);
                foreach (var licenseService in this.GetDeviceFeatureServices(device))
                {
                    // Device specific license limitations
                    PropertyObserverFactory.CreateStatic(licenseService, () => licenseService.CurrentCount, _ => this.ReInitialize()).Register(this);
                    PropertyObserverFactory.CreateStatic(licenseService, () => licenseService.CurrentMax, _ => this.ReInitialize()).Register(this);
                }
            });
        }


        private bool DeviceSupportsLicensableFeatures(IPhysicalDeviceModel deviceModel)
        {
            // Either feature being available is enough. A null anywhere in the lookup chain yields
            // false, so the device is left out.
            return this.projectDevicePackageCollection[deviceModel?.PackageId]?.Features?[FeatureEnum.LicensableFunctionsQuantitySupport]?.Available == true ||
                   this.projectDevicePackageCollection[deviceModel?.PackageId]?.Features?[FeatureEnum.LicensableDatapointsQuantitySupport]?.Available == true;
        }

        private bool IsLicenseMissing(IPhysicalDeviceModel physicalDeviceModel)
        {
            var licenseServices = this.GetDeviceFeatureServices(physicalDeviceModel);
            // For example, a count of 5 against a max of 3 makes the license missing. A count of 3
            // against a max of 3 does not. A device with no services is never missing.
            return licenseServices?.Any(licenseService => licenseService.CurrentCount > licenseService.CurrentMax) == true;
        }

        private void OnProjectClosing()
        {
            this.ReleaseObserver();
            // Setting this to null makes the next LicenseItems read rebuild from scratch. Until
            // then, ReInitialize only releases observers.
            this.licenseItems = null;
        }

        private void ReInitialize()
        {
            this.ReleaseObserver();

            if (this.licenseItems != null)
            {
                // Clear and AddRange keep the collection instance that bindings already hold.
                this.licenseItems.Clear();
                this.licenseItems.AddRange(this.GetDeviceFeatureLicenseItems());
            }
        }

        private void ReleaseObserver()
        {
            // Release the registered collection and property observers.
            WeakEventListenerCollection.DisposeItemsAndClear();
        }
    }
}
