/*
 * Builds and keeps current the licence items for logic nodes, and computes licence results for a
 * device. The item list is built on the first read of LicenseItems. It joins the physical devices,
 * the node metadata from the node library and the logic-domain licences into items for each device
 * and for licences that match no device. Usage counts come from nodes on a device's active logic
 * pages. Observers on device MAC addresses, page activity, the page collection and each page's
 * node collection call ReInitialize to rebuild the list. Closing a project releases the observers
 * and drops the cached collections, so the next read starts from the services again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Models;
using Prism.Events;

namespace Sollemex.LogicModule.Editor.Licensing
{
    public partial class LogicNodeLicenseInformationProvider : NotifyBindableBase, ILogicNodeLicenseInformationProvider, ILicenseInformationProvider
    {
        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        private readonly INodeLibraryController nodeLibraryController;

        /// <summary>
        /// Receives the device, which is null for device-less items, and the node metadata group,
        /// which is null for licences without a node. It also receives the licences that belong to
        /// the item.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel, INodeMetadataModel[], ILicenseModel[], ILogicNodeLicenseItemViewModel> logicNodeItemViewModelCreator;
        private readonly ILogicEditorRepositoryService logicEditorRepositoryService;
        private readonly ILicenseModelService licenseModelService;
        /// <summary>
        /// Arguments are the validity, the status, the usage count and the latest validity date.
        /// </summary>
        private readonly Func<LicensingValidityType, LicensingStatusType, int, DateTime?, ILicenseInformationResult> resultCreator;
        private readonly ILicenseInformationHelper providerService;
        /// <summary>
        /// Turns a node package into licence information whose IsMatch decides which licences cover
        /// that package.
        /// </summary>
        private readonly Func<INodePackageModel, ILicenseInformation> createLicenseInformationFromNode;
        /// <summary>
        /// Null until LicenseItems is first read, and null again after a project closes.
        /// </summary>
        private SelsatiaObservableCollection<ILicenseItemViewModel> licenseItems;
        /// <summary>
        /// Cached page collection, loaded on first use by ObserveLogicPageChanges and reused by
        /// later rebuilds.
        /// </summary>
        private IObservableCollection<LogicPageModel> logicPageModels;

        public LogicNodeLicenseInformationProvider(IDevicesCollectionProvider devicesCollectionProvider, INodeLibraryController nodeLibraryController, Func<IPhysicalDeviceModel, INodeMetadataModel[], ILicenseModel[], ILogicNodeLicenseItemViewModel> logicNodeItemViewModelCreator, ILogicEditorRepositoryService logicEditorRepositoryService, ILicenseModelService licenseModelService, Func<LicensingValidityType, LicensingStatusType, int, DateTime?, ILicenseInformationResult> resultCreator, ILicenseInformationHelper providerService, IEventAggregator eventAggregator, Func<INodePackageModel, ILicenseInformation> createLicenseInformationFromNode)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.nodeLibraryController = nodeLibraryController;
            this.logicNodeItemViewModelCreator = logicNodeItemViewModelCreator;
            this.logicEditorRepositoryService = logicEditorRepositoryService;
            this.licenseModelService = licenseModelService;
            this.resultCreator = resultCreator;
            this.providerService = providerService;
            this.createLicenseInformationFromNode = createLicenseInformationFromNode;

            // Closing a project drops the cached items and observers, so a new project is read
            // fresh.
            eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(args => OnProjectClosing());
        }

        public IObservableCollection<ILicenseItemViewModel> LicenseItems
        {
            get
            {
                // Lazy build; ReInitialize does nothing to the list while it is still null.
                if (licenseItems == null)
                {
                    Initialize();
                }

                return licenseItems;
            }
        }

        public ILicenseInformationResult GetLicenseInformation(IPhysicalDeviceModel deviceModel, INodeMetadataModel[] nodeMetadataModels, ILicenseModel[] licenseModels)
        {
            // Counts nodes of the given metadata types on the device's active pages; e.g. three
            // such nodes give a count of 3. That count goes to GetStatus and into the result.
            var physicalDeviceUsageCount = GetUsedNodes(deviceModel, nodeMetadataModels).Count();
            var validity = providerService.GetValidity(licenseModels);
            var status = providerService.GetStatus(licenseModels, physicalDeviceUsageCount);
            return resultCreator(validity, status, physicalDeviceUsageCount, providerService.GetLatestValidity(licenseModels));
        }

        /// <summary>
        /// Skips the page lookup entirely. Status is computed without a count, and the result
        /// carries 0.
        /// </summary>
        public ILicenseInformationResult GetLicenseInformationIgnoringCount(IPhysicalDeviceModel deviceModel, INodeMetadataModel[] nodeMetadataModels, ILicenseModel[] licenseModels)
        {
            var validity = providerService.GetValidity(licenseModels);
            var status = providerService.GetStatus(licenseModels);
            return resultCreator(validity, status, 0, providerService.GetLatestValidity(licenseModels));
        }

        private void Initialize()
        {
            // The initializer hands the whole item sequence to one Add call.
            licenseItems = new SelsatiaObservableCollection<ILicenseItemViewModel> { GetLogicLicenseItems() };
        }

        private void ReInitialize()
        {
            // Drops the listeners from the previous build before new ones are registered.
            ReleaseObserver();

            if (licenseItems != null)
            {
                // Clearing and refilling keeps the same collection instance, so anything bound to
                // LicenseItems stays attached.
                licenseItems.Clear();
                licenseItems.AddRange(GetLogicLicenseItems());
            }
            
            // Observes the cached page collection again, because ReleaseObserver removed its
            // listeners.
            ObserveLogicPageChanges();
        }

        /// <summary>
        /// The overview's items: per device the logic licences whose MAC address is the device's, then the logic
        /// licences that match no device. The devices are watched for a changed MAC address.
        /// </summary>
        private IEnumerable<ILicenseItemViewModel> GetLogicLicenseItems()
        {
            // Materialised once, so the device observers, the MAC matching and the device-less
            // check all use the same device set.
            var devices = devicesCollectionProvider.GetAllPhysicalDevices().ToArray();
            RegisterForDeviceChanges(devices);
            var nodeMetadataModels = nodeLibraryController.LogicNodes.ToArray();
            var licenses = licenseModelService.Licenses.Where(IsDomainMatching).ToArray();

            // Each device gets only the licences whose Mac equals its MAC address.
            var items = devices.SelectMany(device => HandleDevice(device, licenses.Where(license => CheckMacAddressesMatching(device, license)).ToArray(), nodeMetadataModels)).ToList();
            // Licences that match no device are grouped by identity, and each group becomes one
            // item with a null device.
            items.AddRange(GetLicensesWithoutMatchingDevice(licenses, devices).Select(deviceLess => CreateItemFromLicenseWithoutDevice(deviceLess, nodeMetadataModels)));
            return items;
        }

        private void RegisterForDeviceChanges(IPhysicalDeviceModel[] physicalDeviceModels)
        {
            foreach (var device in physicalDeviceModels)
            {
                // A MAC change alters which licences belong to which device, so the whole list is
                // rebuilt.
                PropertyObserverFactory
                    .CreateStatic(device, () => device.MacAddress, m => ReInitialize(), false)
                    .Register(this);
            }
        }

        private bool CheckMacAddressesMatching(IPhysicalDeviceModel device, ILicenseModel license)
        {
            // A missing or empty MAC on either side means no match, so such a licence lands in the
            // device-less groups.
            if (!string.IsNullOrEmpty(device?.MacAddress) && !string.IsNullOrEmpty(license?.Mac.ToString()))
            {
                return license.Mac.Equals(device.MacAddress);
            }

            return false;
        }

        private ILicenseModel[][] GetLicensesWithoutMatchingDevice(ILicenseModel[] licenseModels, IPhysicalDeviceModel[] physicalDeviceModels)
        {
            var licensesWithoutMatchingDevice =
                licenseModels.Where(license => !physicalDeviceModels.Any(device => CheckMacAddressesMatching(device, license))).ToArray();

            return GetLicensesGroupedByIdentity(licensesWithoutMatchingDevice).ToArray();
        }

        /// <summary>
        /// Yields one item per licensable package, then one item per group of device licences that
        /// no node package claims.
        /// </summary>
        private IEnumerable<ILicenseItemViewModel> HandleDevice(IPhysicalDeviceModel device, ILicenseModel[] deviceLicenses, INodeMetadataModel[] nodeMetadataModels)
        {
            var groupedNodesByType = GetLicensableNodesByType(nodeMetadataModels);

            foreach (var group in groupedNodesByType)
            {
                // The group is keyed by package name, so its first node's package stands for the
                // whole group.
                var nodeLicenses = GetLicensesOfNode(group.FirstOrDefault()?.NodePackage, deviceLicenses).ToArray();
                var nodesInUse = GetUsedNodes(device, group.ToArray());

                // A package with no licence but nodes in use still yields an item, with an empty
                // licence array. A package with neither yields nothing.
                if (nodeLicenses.Any() || nodesInUse.Any())
                {
                    yield return logicNodeItemViewModelCreator(device, group.ToArray(), nodeLicenses);
                }
            }

            foreach (var licenses in GetLicensesWithoutLogicNode(deviceLicenses, nodeMetadataModels))
            {
                yield return logicNodeItemViewModelCreator(device, null, licenses);
            }
        }

        private ILicenseItemViewModel CreateItemFromLicenseWithoutDevice(ILicenseModel[] licenses, INodeMetadataModel[] nodeMetadataModels)
        {
            var groupedNodesByType = GetLicensableNodesByType(nodeMetadataModels);
            // The licence feature is compared with the package-name keys; e.g. feature "X" picks
            // the group of package "X". No match, or an empty licence array, gives null nodes.
            var usableNodes = GetNodesByName(licenses.FirstOrDefault()?.Feature, groupedNodesByType);
            return logicNodeItemViewModelCreator(null, usableNodes, licenses);
        }

        private INodeMetadataModel[] GetNodesByName(string licensedFeature, IGrouping<string, INodeMetadataModel>[] nodesByType)
        {
            var searchedFeatureNodes = nodesByType.FirstOrDefault(node => node.Key.Equals(licensedFeature));

            if (searchedFeatureNodes == null)
            {
                return null;
            }

            return searchedFeatureNodes.ToArray();
        }

        private IEnumerable<ILicenseModel> GetLicensesOfNode(INodePackageModel nodePackage, params ILicenseModel[] relevantLicenses)
        {
            var nodeLicense = createLicenseInformationFromNode(nodePackage);

            // The logic-domain filter is applied again here, so callers can pass unfiltered
            // licences.
            foreach (var license in relevantLicenses.Where(IsDomainMatching))
            {
                if (nodeLicense.IsMatch(license))
                {
                    yield return license;
                }
            }
        }

        private IEnumerable<ILicenseModel> GetLicensesOfDevice(ILicenseModel[] deviceLicenses, INodeMetadataModel[] nodeMetadataModels)
        {
            // Uses every node passed in, licensable or not. A licence matched by any node package
            // is therefore not reported as node-less.
            var nodeLicenses = nodeMetadataModels.Select(node => createLicenseInformationFromNode(node.NodePackage)).ToArray();

            foreach (var deviceLicense in deviceLicenses.Where(IsDomainMatching))
            {
                if (!nodeLicenses.Any(nodeLicense => nodeLicense.IsMatch(deviceLicense)))
                {
                    yield return deviceLicense;
                }
            }
        }

        private ILicenseModel[][] GetLicensesWithoutLogicNode(ILicenseModel[] deviceLicenses, INodeMetadataModel[] nodeMetadataModels)
        {
            var licensesWithoutLogicNode = GetLicensesOfDevice(deviceLicenses, nodeMetadataModels).ToArray();
            return GetLicensesGroupedByIdentity(licensesWithoutLogicNode).ToArray();
        }

        private ILicenseModel[][] GetLicensesGroupedByIdentity(ILicenseModel[] licenseModels)
        {
            // Licences A and B with one key and C with another give [[A, B], [C]].
            var result = new List<ILicenseModel[]>();

            foreach (var identification in licenseModels.Select(GetLicenseIdentification).Distinct())
            {
                result.Add(licenseModels.Where(license => identification.Equals(GetLicenseIdentification(license))).ToArray());
            }

            return result.ToArray();
        }

        private IGrouping<string, INodeMetadataModel>[] GetLicensableNodesByType(INodeMetadataModel[] nodeMetadataModels)
        {
            // Only "Device"-licensed nodes are kept, grouped by package name, which is the key
            // GetNodesByName compares with a licence feature.
            return nodeMetadataModels
                .Where(IsNodeLicensable)
                .GroupBy(node => node.NodePackage.Name)
                .ToArray();
        }

        private IEnumerable<INodeModel> GetUsedNodes(IPhysicalDeviceModel deviceModel, INodeMetadataModel[] nodeMetadataModels)
        {
            // Device-less items count no usage and start no page observation.
            if (deviceModel == null)
            {
                return new List<INodeModel>();
            }

            if (logicPageModels == null)
            {
                // The first usage query loads the pages and starts observing them.
                ObserveLogicPageChanges();
            }

            // A page counts only while active and bound to the device by id.
            var devicesLogicPageModels = logicPageModels.Where(logicPage => logicPage.IsActive && logicPage.DeviceId.Equals(deviceModel.Id.Id)).ToArray();
            IList<INodeModel> usedNodes = new List<INodeModel>();

            foreach (var pageModel in devicesLogicPageModels)
            {
                var logicNodeModels = logicEditorRepositoryService.RetrieveObservableLogicNodeModels(pageModel);
               
                // A page may have no node collection; it then adds nothing.
                if (logicNodeModels != null)
                {
                    foreach (var node in logicNodeModels)
                    {
                        if (IsTypeMatching(nodeMetadataModels, node))
                        {
                            usedNodes.Add(node);
                        }
                    }
                }
            }

            return usedNodes;
        }

        private void ObserveLogicPageChanges()
        {
            if (logicPageModels == null)
            {
                // Reuses the cached collection on rebuilds, so only the listeners are renewed.
                logicPageModels = logicEditorRepositoryService.RetrieveLogicPageModels();
            }

            new CollectionObserverFactory()
                .Observe(logicPageModels)
                .OnChangeDo(OnPageModelCollectionChanged)
                .Register(this);

            AddLogicPageListener(logicPageModels.ToArray());
        }

        private void AddLogicPageListener(LogicPageModel[] logicPages)
        {
            foreach (var logicPageModel in logicPages)
            {
                // Activating or deactivating a page changes usage counts, so it triggers a
                // rebuild.
                PropertyObserverFactory
                    .CreateStatic(logicPageModel, () => logicPageModel.IsActive, m => ReInitialize(), false)
                    .Register(this);

                var logicNodeModels = logicEditorRepositoryService.RetrieveObservableLogicNodeModels(logicPageModel);
                // Adding or removing nodes on a page changes usage counts, so it triggers a
                // rebuild.
                new CollectionObserverFactory().Observe(logicNodeModels).OnChangeDo(OnCollectionChangedRequiresReInit).Register(this);
            }
        }

        private void OnPageModelCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Added pages only get listeners. Their activation or node changes trigger the
            // rebuild, and other actions are ignored here.
            if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                AddLogicPageListener(args.NewItems.OfType<LogicPageModel>().ToArray());
            }
        }

        private void OnCollectionChangedRequiresReInit(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            ReInitialize();
        }

        /// <summary>
        /// Releasing the observers first stops rebuilds from firing against a closing project.
        /// </summary>
        private void OnProjectClosing()
        {
            ReleaseObserver();
            licenseItems = null;
            logicPageModels = null;
        }

        private void ReleaseObserver()
        {
            WeakEventListenerCollection.DisposeItemsAndClear();
        }
    }
}
