/*
 * Keeps a license status result current for a single logic node. Each update finds the node's
 * parent logic page through a short-lived repository, then finds the physical device whose Id
 * matches the page's DeviceId. If that device has a DeviceId and the page is active, the licenses
 * whose MAC and feature match go to the provider with counts ignored; otherwise the result is
 * Undefined. Changes to the device collection, the license collection, the page's IsActive and
 * DeviceId, or the current device's DeviceId rerun the update, which rewrites the page, device and
 * matching-license fields each time.
 */
#region

using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Licensing;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Models;
using INodeMetadataModel = Sollemex.LogicModule.Editor.Contracts.Public.INodeMetadataModel;

#endregion

namespace Sollemex.LogicModule.Editor.Licensing {
    public class LogicNodeLicenseStatusService: NotifyBindableBase, ILogicNodeLicenseStatusService {
        private readonly ILicenseModelService licenseModelService;
        private readonly ILogicNodeLicenseInformationProvider logicNodeLicenseInformationProvider;
        private readonly INodeMetadataModel nodeMetadataModel;
        private readonly INodeModel nodeModel;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private LogicPageModel logicPageModel;
        private IPhysicalDeviceModel physicalDeviceModel;
        private ILicenseModel[] matchingLicenses;
        private PropertyObserver<IPhysicalDeviceModel> physicalDeviceDeviceIdObserver;
        private readonly ILicenseInformation licenseInformation;

        public LogicNodeLicenseStatusService(
            ILicenseModelService licenseModelService,
            ILogicNodeLicenseInformationProvider logicNodeLicenseInformationProvider,
            IDevicesCollectionProvider devicesCollectionProvider,
            INodeMetadataModel nodeMetadataModel,
            INodeModel nodeModel,
            IRepositoryFactory repositoryFactory,
            Func<INodePackageModel, ILicenseInformation> createLicenseInformationFromNode) {
            this.licenseModelService = licenseModelService;
            this.logicNodeLicenseInformationProvider = logicNodeLicenseInformationProvider;
            this.nodeModel = nodeModel;
            this.nodeMetadataModel = nodeMetadataModel;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.repositoryFactory = repositoryFactory;
            // Built before the first update, because GetMatchingLicenses uses it to filter
            // licenses against the node package.
            this.licenseInformation = createLicenseInformationFromNode(this.nodeMetadataModel.NodePackage);

            UpdateLicenseInformationResult();

            new CollectionObserverFactory()
                .Observe(devicesCollectionProvider.GetAllPhysicalDevices())
                .OnChangeDo(_ => UpdateLicenseInformationResult())
                .Register(this);

            new CollectionObserverFactory()
                .Observe(this.licenseModelService.Licenses)
                .OnChangeDo(_ => UpdateLicenseInformationResult())
                .Register(this);

            // The first update has already run, so logicPageModel holds the page found at
            // construction when these page observers are set up.
            PropertyObserverFactory.CreateStatic(logicPageModel, () => logicPageModel.IsActive, _ => UpdateLicenseInformationResult(), false)
                .Register(this);

            PropertyObserverFactory.CreateStatic(logicPageModel, () => logicPageModel.DeviceId, _ => UpdateLicenseInformationResult(), false)
                .Register(this);

            physicalDeviceDeviceIdObserver = PropertyObserverFactory.CreateStatic(physicalDeviceModel, () => physicalDeviceModel.DeviceId, _ => UpdateLicenseInformationResult(), false);
        }

        public ILicenseInformationResult LicenseInformationResult
        {
            get => Get<ILicenseInformationResult>();
            set => Set(value);
        }

        /// <summary>
        /// The device DeviceId observer is kept only in a field and is not registered with
        /// Register(this), so it is disposed here separately.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            physicalDeviceDeviceIdObserver?.Dispose();
        }

        /// <summary>
        /// Returns false when the device has no MAC, the license is null, or the license's Mac
        /// prints as empty. Otherwise the result comes from license.Mac.Equals with the device's
        /// MAC string.
        /// </summary>
        private bool CheckMacAddressesMatching(IPhysicalDeviceModel device, ILicenseModel license) {
            if (!string.IsNullOrEmpty(device?.MacAddress)) {
                if (!string.IsNullOrEmpty(license?.Mac.ToString())) {
                    return license.Mac.Equals(device.MacAddress);
                }
            }

            return false;
        }

        private void UpdateLicenseInformationResult() {
            // A new repository is opened and disposed on every update just to resolve the parent
            // page.
            using (var repository = repositoryFactory.CreateRepository()) {
                logicPageModel = repository.GetParent<LogicPageModel>(nodeModel);
            }

            physicalDeviceModel = GetLogicPagesPhysicalDevice();
            // The observer is rebuilt after each device lookup, so it follows the device now
            // linked to the page rather than a previous one.
            UpdatePhysicalDeviceDeviceIdObserver();

            // For example, a device with a DeviceId on an inactive page gets the Undefined result,
            // and so does a page whose DeviceId matches no device.
            if (physicalDeviceModel != null && !string.IsNullOrEmpty(physicalDeviceModel.DeviceId) &&
                logicPageModel?.IsActive == true) {
                matchingLicenses = GetMatchingLicenses(licenseModelService.Licenses.ToArray());
                LicenseInformationResult =
                    logicNodeLicenseInformationProvider.GetLicenseInformationIgnoringCount(
                        physicalDeviceModel, new[] {nodeMetadataModel}, matchingLicenses);
            }
            else {
                LicenseInformationResult =
                    new LicenseInformationResult(LicensingValidityType.Undefined, LicensingStatusType.Undefined, null);
            }
        }

        /// <summary>
        /// Matches device.Id.Id against the page's DeviceId. Returns null when no parent page was
        /// found or no device matches.
        /// </summary>
        private IPhysicalDeviceModel GetLogicPagesPhysicalDevice() {
            return logicPageModel == null
                ? null
                : devicesCollectionProvider.GetAllPhysicalDevices()
                    .FirstOrDefault(device => device.Id.Id == logicPageModel.DeviceId);
        }

        private void UpdatePhysicalDeviceDeviceIdObserver() {
            physicalDeviceDeviceIdObserver?.Dispose();
            physicalDeviceDeviceIdObserver = PropertyObserverFactory
                .CreateStatic(
                    physicalDeviceModel,
                    () => physicalDeviceModel.DeviceId,
                    (_) => UpdateLicenseInformationResult(),
                    false);
        }

        /// <summary>
        /// Returns null when no device is resolved. Otherwise it keeps licenses that both match the
        /// device's MAC and satisfy licenseInformation.IsMatch, so a license for the right feature
        /// on another device is dropped.
        /// </summary>
        private ILicenseModel[] GetMatchingLicenses(ILicenseModel[] addedLicenses) {
            return physicalDeviceModel == null
                ? null
                : addedLicenses?.Where(lic =>
                    CheckMacAddressesMatching(physicalDeviceModel, lic) && licenseInformation.IsMatch(lic)).ToArray();
        }
    }
}
