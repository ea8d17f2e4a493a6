/*
 * Builds and keeps current a list of license item view models: one item per general license whose
 * MAC matches a physical device, and one device-less item per general license that matches no
 * device. The list is built lazily on the first read of LicenseItems. It is rebuilt in full when
 * the device collection, the license collection, a device's MAC address or the opened project
 * changes. Each build registers fresh observers on this host, so every rebuild first disposes the
 * previous ones. Validity and status for a license set come from the injected helper.
 */
namespace Selsatia.Sollemex.Core.Licensing.Services {
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Prism.Events;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    public class GeneralLicenseInformationProvider : IGeneralLicenseInformationProvider, ILicenseInformationProvider, IWeakEventListenerHost
    {
        /// <summary>
        /// Licenses whose Domain equals one of these strings (case-sensitive) are left out of the
        /// general list entirely.
        /// </summary>
        private static readonly string[] SpecialLicenseApplicationNames =
        {
            "logic",
            "device_feature_extension"
        };

        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly ILicenseModelService licenseModelService;
        /// <summary>
        /// Builds one item from a device and its licenses; it is called with a null device for
        /// licenses that match no device, and here always with a one-element array.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel, ILicenseModel[], IGeneralLicenseItemViewModel> generalItemViewModelCreator;
        private readonly Func<LicensingValidityType, LicensingStatusType, DateTime?, ILicenseInformationResult> resultCreator;
        private readonly ILicenseInformationHelper providerService;
        /// <summary>
        /// Assigned only in Initialize; ReInitialize and OnProjectClosing change the contents of
        /// the same collection, so views bound to LicenseItems keep their reference.
        /// </summary>
        private Lazy<SelsatiaObservableCollection<ILicenseItemViewModel>> licenseItems;

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public GeneralLicenseInformationProvider(
            IDevicesCollectionProvider devicesCollectionProvider,
            ILicenseModelService licenseModelService,
            Func<IPhysicalDeviceModel, ILicenseModel[], IGeneralLicenseItemViewModel> generalItemViewModelCreator,
            Func<LicensingValidityType, LicensingStatusType, DateTime?, ILicenseInformationResult> resultCreator,
            ILicenseInformationHelper providerService,
            IEventAggregator eventAggregator)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.licenseModelService = licenseModelService;
            this.generalItemViewModelCreator = generalItemViewModelCreator;
            this.resultCreator = resultCreator;
            this.providerService = providerService;

            eventAggregator.GetEvent<Core.Contracts.Projects.ClosingProjectEvent>().Subscribe(_ => this.OnProjectClosing());
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(_ => this.ReInitialize());

            this.Initialize();
        }

        public IObservableCollection<ILicenseItemViewModel> LicenseItems => this.licenseItems.Value;

        /// <summary>
        /// Validity, status and latest date all come from the helper over the same array; for
        /// example, licenses valid to the 1st and the 10th give ValidTo, a date-based status and
        /// the 10th.
        /// </summary>
        public ILicenseInformationResult GetLicenseInformation(IPhysicalDeviceModel deviceModel, ILicenseModel[] licenseModels)
        {
            LicensingValidityType validityType = this.providerService.GetValidity(licenseModels);
            LicensingStatusType licensingStatusType = this.providerService.GetStatus(licenseModels);

            return this.resultCreator(
                validityType,
                licensingStatusType,
                this.providerService.GetLatestValidity(licenseModels));
        }

        private static bool IsApplicationMatching(ILicenseModel license)
        {
            return license != null && !SpecialLicenseApplicationNames.Contains(license.Domain);
        }

        private void Initialize()
        {
            // The device and license services are not read until LicenseItems is first accessed;
            // that first build also registers the observers.
            this.licenseItems = new Lazy<SelsatiaObservableCollection<ILicenseItemViewModel>>(() =>
                new SelsatiaObservableCollection<ILicenseItemViewModel>
                {
                    this.GetGeneralLicenseInformation()
                });
        }

        private void ReInitialize()
        {
            // Drops the observers from the previous build before GetGeneralLicenseInformation
            // registers new ones; otherwise each later change would fire one rebuild per past
            // build.
            this.WeakEventListenerCollection.DisposeItemsAndClear();
            this.licenseItems.Value.Clear();
            this.licenseItems.Value.AddRange(this.GetGeneralLicenseInformation());
        }

        private IEnumerable<ILicenseItemViewModel> GetGeneralLicenseInformation()
        {
            IObservableCollection<IPhysicalDeviceModel> devices = this.devicesCollectionProvider.GetAllPhysicalDevices();
            new CollectionObserverFactory().Observe(devices).OnChangeDo(this.OnDevicesModelsChanged).Register(this);

            // One snapshot is used for both matching passes and for the MAC observers, so all
            // three see the same devices.
            var physicalDeviceModels = devices.ToArray();

            IObservableCollection<ILicenseModel> licenses = this.licenseModelService.Licenses;
            new CollectionObserverFactory().Observe(licenses).OnChangeDo(this.OnLicenseModelsChanged).Register(this);

            var generalLicenses = licenses
                .Where(IsApplicationMatching)
                .ToArray();

            var licenseItemViewModels = new List<ILicenseItemViewModel>();

            // Example: devices A (mac1) and B (mac2), with licenses L1 and L2 on mac1 and L3 on
            // mac3, give (A,L1), (A,L2), then (null,L3); B gets no item. Two devices sharing a MAC
            // each get an item for the same license.
            physicalDeviceModels.ForEach(device =>
            {
                var deviceLicenses = generalLicenses.Where(license => this.CheckMacAddressesMatching(device, license)).ToArray();
                licenseItemViewModels.AddRange(this.HandleDevice(device, deviceLicenses));
            });

            this.GetLicensesWithoutMatchingDevice(generalLicenses, physicalDeviceModels)
                .ForEach(license => licenseItemViewModels.Add(this.CreateItemFromLicenseWithoutDevice(license)));

            this.RegisterForDeviceChanges(physicalDeviceModels);

            return licenseItemViewModels;
        }

        private void RegisterForDeviceChanges(IPhysicalDeviceModel[] physicalDeviceModels)
        {
            physicalDeviceModels.ForEach(device =>
            {
                // A MAC change can move licenses between devices or into the device-less group, so
                // it triggers a full rebuild.
                PropertyObserverFactory.CreateStatic(device, () => device.MacAddress, m => this.ReInitialize(), false).Register(this);
            });
        }

        /// <summary>
        /// Returns false when the device or license is null or either MAC is empty; otherwise it
        /// compares the license Mac with the device MacAddress through Equals.
        /// </summary>
        private bool CheckMacAddressesMatching(IPhysicalDeviceModel device, ILicenseModel license)
        {
            if (!string.IsNullOrEmpty(device?.MacAddress))
            {
                if (!string.IsNullOrEmpty(license?.Mac.ToString()))
                {
                    return license.Mac.Equals(device.MacAddress);
                }
            }

            return false;
        }

        private ILicenseModel[] GetLicensesWithoutMatchingDevice(ILicenseModel[] licenseModels, IPhysicalDeviceModel[] physicalDeviceModels)
        {
            return licenseModels.Where(license =>
                   IsApplicationMatching(license) && !physicalDeviceModels.Any(device =>
                       this.CheckMacAddressesMatching(device, license))).ToArray();
        }

        /// <summary>
        /// Yields one item per license, so a device with three matching licenses appears three
        /// times, and a device with none yields nothing.
        /// </summary>
        private IEnumerable<ILicenseItemViewModel> HandleDevice(IPhysicalDeviceModel device, ILicenseModel[] deviceLicenses)
        {
            foreach (ILicenseModel license in deviceLicenses)
            {
                yield return this.generalItemViewModelCreator(device, new[] { license });
            }
        }

        private ILicenseItemViewModel CreateItemFromLicenseWithoutDevice(ILicenseModel license)
        {
            return this.generalItemViewModelCreator(null, new[] { license });
        }

        private void OnLicenseModelsChanged(NotifyCollectionChangedEventArgs args)
        {
            this.ReInitialize();
        }

        private void OnDevicesModelsChanged(NotifyCollectionChangedEventArgs args)
        {
            this.ReInitialize();
        }

        /// <summary>
        /// Afterwards, no collection or MAC change rebuilds the list until the next
        /// OpenedProjectEvent fills it again.
        /// </summary>
        private void OnProjectClosing()
        {
            this.ReleaseObserver();
            this.licenseItems.Value.Clear();
        }

        private void ReleaseObserver()
        {
            this.WeakEventListenerCollection.DisposeItemsAndClear();
        }
    }
}
