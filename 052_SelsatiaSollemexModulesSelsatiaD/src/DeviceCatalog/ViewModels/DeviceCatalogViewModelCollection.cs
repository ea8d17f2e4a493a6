/*
 * Builds two catalog trees for binding: a device catalog with one grouping item per
 * DeviceCatalogGrouping, and a function catalog with one grouping item per default grouping of the
 * shown system types. For each system type and device main type, one package is chosen from the
 * compatible packages, preferring the project collection over the local one and then the highest
 * hardware index and latest version. That package supplies a device item with its components, and
 * its channels become function items, some gathered into expanders. The grouping items receive the
 * lists held in two dictionaries, and every later update adds to or removes from those same lists.
 * Changes to the local or project package collections, or to the discovered alarm components, are
 * handed to Dispatch.Action, which reconciles the lists while a project is open. Closing a project
 * empties everything, so the next change rebuilds from scratch.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DevicePackage;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;

    using Prism.Events;

    /// <summary>
    ///  The device catalog view model collection.
    /// </summary>
    public class DeviceCatalogViewModelCollection : NotifyBindableBase,
                                                    IDeviceCatalogViewModelCollection
    {
        /// <summary>
        /// System types given no catalog entries; every other value of the enum is shown.
        /// </summary>
        private static readonly SystemTypeEnum[] FilteredSystemTypes =
            {
                SystemTypeEnum.Knx,
                SystemTypeEnum.Unknown
            };

        /// <summary>
        /// Every SystemTypeEnum value except the filtered ones, in the order Enum.GetValues returns
        /// them. All initial filling and all incremental updates walk this list.
        /// </summary>
        private static readonly SystemTypeEnum[] AvailableSystemTypes = ((SystemTypeEnum[])System.Enum.GetValues(typeof(SystemTypeEnum))).Cast<SystemTypeEnum>()
            .Where(systemType => !FilteredSystemTypes.Contains(systemType)).ToArray();

        /// <summary>
        /// Every DeviceCatalogGrouping value. Each gets an empty list in groupedCatalogItems and
        /// one grouping item in CatalogItems, even when no device lands in it.
        /// </summary>
        private static readonly DeviceCatalogGrouping[] AvailableGroupings = ((DeviceCatalogGrouping[])System.Enum.GetValues(typeof(DeviceCatalogGrouping))).Cast<DeviceCatalogGrouping>().ToArray();

        private readonly ILocalDevicePackageCollection localDevicePackageCollection;

        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;

        private readonly IObvobexConfigurationValidator obvobexConfigurationValidator;

        private readonly IDiscoveredAlarmComponentViewModelCollection discoveredAlarmComponentViewModelCollection;

        private readonly IDeviceCatalogItemViewModelFactory deviceCatalogItemViewModelFactory;

        private readonly ICurrentProjectProvider currentProjectProvider;

        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Maps a package Type string to a device type whose MainType groups packages. Packages
        /// sharing a main type compete for a single shown device or function set. Because it is
        /// called with ?., a null delegate yields a null main type rather than throwing.
        /// </summary>
        private readonly System.Func<string, IDeviceType> createDeviceType;

        private readonly ISyriTroCompatibilityValidator syriTroCompatibilityValidator;

        /// <summary>
        /// Per grouping, the flat list of device items, each device's component items and, for
        /// Alarm, the discovered alarm components. Each list is the same object handed to that
        /// grouping's item in catalogItems.
        /// </summary>
        private Dictionary<DeviceCatalogGrouping, SelsatiaObservableCollection<ICatalogItemViewModel>> groupedCatalogItems;

        /// <summary>
        /// Function items and expanders, keyed by the default grouping of a system type. System
        /// types that share a default grouping share one list here.
        /// </summary>
        private Dictionary<DeviceCatalogGrouping, SelsatiaObservableCollection<ICatalogItemViewModel>> systemSpecificFunctionCatalogItems;

        private SelsatiaObservableCollection<ICatalogItemViewModel> catalogItems;

        private SelsatiaObservableCollection<ICatalogItemViewModel> functionCatalogItems;

        /// <summary>
        /// Last text received through DeviceLibraryFilterChangedEvent. It is published again after
        /// devices or discovered alarm components are added, so subscribers receive the current
        /// text after the list has changed.
        /// </summary>
        private string searchText = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCatalogViewModelCollection"/> class.
        /// </summary>
        /// <param name="localDevicePackageCollection">
        /// Local device package collection.
        /// </param>
        /// <param name="projectDevicePackageCollection">
        /// Project device package collection.
        /// </param>
        /// <param name="obvobexConfigurationValidator">
        /// Validator of OBVOBEX configuration.
        /// </param>
        /// <param name="discoveredAlarmComponentViewModelCollection">
        /// Discovered alarm component view model collection.
        /// </param>
        /// <param name="deviceCatalogItemViewModelFactory">
        /// Factory to create device catalog item view models.
        /// </param>
        /// <param name="eventAggregator">
        /// Prism event aggregator.
        /// </param>
        /// <param name="currentProjectProvider">
        /// The current project provider.
        /// </param>
        /// <param name="createDeviceType">
        /// Create device type method.
        /// </param>
        /// <param name="syriTroCompatibilityValidator">
        /// The SELSATIA One compatibility validator.
        /// </param>
        public DeviceCatalogViewModelCollection(
            ILocalDevicePackageCollection localDevicePackageCollection,
            IProjectDevicePackageCollection projectDevicePackageCollection,
            IObvobexConfigurationValidator obvobexConfigurationValidator,
            IDiscoveredAlarmComponentViewModelCollection discoveredAlarmComponentViewModelCollection,
            IDeviceCatalogItemViewModelFactory deviceCatalogItemViewModelFactory,
            IEventAggregator eventAggregator,
            ICurrentProjectProvider currentProjectProvider,
            System.Func<string, IDeviceType> createDeviceType,
            ISyriTroCompatibilityValidator syriTroCompatibilityValidator)
        {
            // The fields are assigned before InitCollections runs, because the initial fill
            // already queries both package collections, the validators, the factory and the
            // project provider.
            this.localDevicePackageCollection = localDevicePackageCollection;
            this.projectDevicePackageCollection = projectDevicePackageCollection;
            this.obvobexConfigurationValidator = obvobexConfigurationValidator;
            this.discoveredAlarmComponentViewModelCollection = discoveredAlarmComponentViewModelCollection;
            this.deviceCatalogItemViewModelFactory = deviceCatalogItemViewModelFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.createDeviceType = createDeviceType;
            this.eventAggregator = eventAggregator;
            this.syriTroCompatibilityValidator = syriTroCompatibilityValidator;

            // Builds and fills both catalogs and registers the collection observers. The event
            // subscriptions come after it, so the first fill publishes an empty search text.
            InitCollections();
            // This instance also publishes this event itself with its stored text, so its own
            // publications set searchText to the value it already holds.
            this.eventAggregator.GetEvent<DeviceLibraryFilterChangedEvent>().Subscribe(this.UpdateSearchText);
            this.eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(args => this.OnProjectClosing());
        }


        /// <summary>
        /// Gets the filtered catalog view model items.
        /// </summary>
        public IObservableCollection<ICatalogItemViewModel> CatalogItems => this.catalogItems;

        /// <summary>
        /// Gets the filtered catalog view model functions
        /// </summary>
        public IObservableCollection<ICatalogItemViewModel> FunctionCatalogItems => this.functionCatalogItems;

        /// <summary>
        /// Thin wrapper so the default grouping of a system type is looked up in one place.
        /// GetGrouping and the function catalog both key on it.
        /// </summary>
        private static DeviceCatalogGrouping GetDefaultGrouping(SystemTypeEnum systemType)
        {
            return SystemTypeGroupingProvider.GetDefaultGrouping(systemType);
        }

        /// <summary>
        /// Returns false when the list already holds a generic component item with an equal
        /// TypeUrn. Called with the per-device list built in EvaluateDeviceComponents, so
        /// duplicates are suppressed within one device only. The same component from two different
        /// devices appears twice.
        /// </summary>
        private static bool ShouldAdd(IEnumerable<ICatalogItemViewModel> systemCatalogItems, IPackageComponentModel packageComponentModel)
        {
            return !systemCatalogItems.OfType<IDeviceGenericComponentViewModel>().Any(componentCatalog => componentCatalog.Model.TypeUrn.Equals(packageComponentModel.TypeUrn));
        }

        /// <summary>
        /// Same TypeUrn check as the component overload, but only against sub-component items; a
        /// component and a sub-component with equal TypeUrn do not block each other.
        /// </summary>
        private static bool ShouldAdd(
            IEnumerable<ICatalogItemViewModel> systemCatalogItems,
            IPackageSubComponentModel packageSubComponentModel)
        {
            return !systemCatalogItems.OfType<IDeviceSubComponentViewModel>().Any(
                subComponentCatalog => subComponentCatalog.Model.TypeUrn.Equals(packageSubComponentModel.TypeUrn));
        }

        /// <summary>
        /// Same TypeUrn check, restricted to alarm component items in the list.
        /// </summary>
        private static bool ShouldAdd(
            IEnumerable<ICatalogItemViewModel> systemCatalogItems,
            IPackageAlarmComponentModel alarmComponentModel)
        {
            return !systemCatalogItems.OfType<IDeviceAlarmComponentViewModel>().Any(componentCatalog => componentCatalog.Model.TypeUrn.Equals(alarmComponentModel.TypeUrn));
        }

        /// <summary>
        /// Always starts from new, empty collections and dictionaries, then fills both catalogs.
        /// The observers are registered last, so changes seen during the fill do not trigger an
        /// update yet.
        /// </summary>
        private void InitCollections()
        {
            this.groupedCatalogItems = new Dictionary<DeviceCatalogGrouping, SelsatiaObservableCollection<ICatalogItemViewModel>>();
            this.systemSpecificFunctionCatalogItems = new Dictionary<DeviceCatalogGrouping, SelsatiaObservableCollection<ICatalogItemViewModel>>();
            this.catalogItems = new SelsatiaObservableCollection<ICatalogItemViewModel>();
            this.functionCatalogItems = new SelsatiaObservableCollection<ICatalogItemViewModel>();

            this.InitialAddCatalogItems();
            this.InitialAddFunctionCatalogItems();

            // Any change to the local package collection re-runs the reconciliation of both
            // catalogs.
            new CollectionObserverFactory()
                .Observe(this.localDevicePackageCollection)
                .OnChangeDo(_ => this.OnLocalPackagesChanged())
                .Register(this);

            new CollectionObserverFactory()
                .Observe(this.projectDevicePackageCollection)
                .OnChangeDo(_ => this.OnProjectPackagesChanged())
                .Register(this);

            new CollectionObserverFactory()
                .Observe(this.discoveredAlarmComponentViewModelCollection)
                .OnChangeDo(_ => this.OnDiscoveredAlarmComponentsChanged())
                .Register(this);
        }

        /// <summary>
        /// Keys must exist before filling. InitSystemEntries indexes groupedCatalogItems by the
        /// grouping a package resolves to, so every grouping gets its empty list first. The
        /// grouping items are created last and receive the lists already filled.
        /// </summary>
        private void InitialAddCatalogItems()
        {
            foreach (var grouping in AvailableGroupings)
            {
                this.groupedCatalogItems.Add(grouping, new SelsatiaObservableCollection<ICatalogItemViewModel>());
            }

            foreach (var system in AvailableSystemTypes)
            {
                this.InitSystemEntries(system);
            }

            foreach (var availableGrouping in AvailableGroupings)
            {
                // SyriTro projects create grouping items with the Project context. All other
                // projects, and the case with no open project, use LibraryDefault.
                var context =
                    this.currentProjectProvider.GetCurrentOpenedProject()?.SyriTro == true
                        ? DeviceCatalogContext.Project
                        : DeviceCatalogContext.LibraryDefault;
                // The grouping item receives the live list from groupedCatalogItems, so later Add
                // and Remove calls on that list change this item's children.
                this.catalogItems.Add(this.deviceCatalogItemViewModelFactory.CreateGroupingItem(context, availableGrouping, this.groupedCatalogItems[availableGrouping], true));
            }
        }

        /// <summary>
        /// Walks the system types in AvailableSystemTypes order. The first system type of each
        /// default grouping creates its function list and its single grouping item.
        /// </summary>
        private void InitialAddFunctionCatalogItems()
        {
            const DeviceCatalogContext CatalogContext = DeviceCatalogContext.LibraryDefault;
            // The function catalog uses ProjectFunction for SyriTro projects and
            // LibraryDefault otherwise.
            var context = this.currentProjectProvider.GetCurrentOpenedProject()?.SyriTro == true ? DeviceCatalogContext.ProjectFunction : CatalogContext;
            foreach (var system in AvailableSystemTypes)
            {
                // Read before InitSystemFunctionEntries, which stores the key. Example: if two
                // system types both map to Others, the first finds no key and adds a grouping
                // item. The second finds the key, adds its functions to the same list, and creates
                // no second item.
                var isNewGrouping = !this.systemSpecificFunctionCatalogItems.ContainsKey(GetDefaultGrouping(system));
                this.InitSystemFunctionEntries(system);
                // Each default grouping gets one grouping item whose children are the function
                // list stored under it; system types of the same grouping share that list.
                if (isNewGrouping)
                {
                    this.functionCatalogItems.Add(this.deviceCatalogItemViewModelFactory.CreateGroupingItem(context, GetDefaultGrouping(system), this.systemSpecificFunctionCatalogItems[GetDefaultGrouping(system)], false));
                }
            }
        }

        /// <summary>
        /// For each distinct main type of this system type, at most one package, the one
        /// GetCurrentDevicePackage chooses, adds a device item plus its component items. The
        /// package lands under the grouping GetGrouping returns for it.
        /// </summary>
        private void InitSystemEntries(SystemTypeEnum system)
        {
            foreach (var deviceMainType in this.GetDeviceMainTypes(system))
            {
                var package = this.GetCurrentDevicePackage(deviceMainType, system);
                if (package != null)
                {
                    var groupingType = this.GetGrouping(package);
                    var systemCatalogItems = this.groupedCatalogItems[groupingType];

                    this.AddDeviceAndItsComponents(systemCatalogItems, package);
                }
            }

            if (system == SystemTypeEnum.Alarm)
            {
                // The Alarm grouping additionally lists the discovered alarm components, matched
                // by hardware id.
                this.SyncDiscoveredAlarmDeviceChildren(this.groupedCatalogItems[DeviceCatalogGrouping.Alarm]);
            }
        }

        /// <summary>
        /// Decides which grouping list a device item belongs to. The same rule is applied to the
        /// shown device's model when it is removed, so removal looks in the list where it was added
        /// under the current project.
        /// </summary>
        private DeviceCatalogGrouping GetGrouping(IPackageDeviceModel package)
        {
            // Only in SyriTro projects, and only for Con41 packages, a missing central
            // function moves the device to a separate grouping. If the feature entry is null, the
            // comparison with false fails, so the default grouping is used.
            if (this.currentProjectProvider?.GetCurrentOpenedProject()?.SyriTro == true && package.SystemType == SystemTypeEnum.Con41)
            {
                if (package.Features[FeatureEnum.CentralFunction]?.Available == false)
                {
                    return DeviceCatalogGrouping.KeysWithoutCentralFunctions;
                }
            }

            return GetDefaultGrouping(package.SystemType);
        }

        /// <summary>
        /// Appends the functions of the chosen package of every main type of this system type to
        /// the list of its default grouping.
        /// </summary>
        private void InitSystemFunctionEntries(SystemTypeEnum systemType)
        {
            // System types of the same default grouping (all but Visu, Gls and Alarm fall to
            // Others) add their functions to one list.
            var systemCatalogItems = this.systemSpecificFunctionCatalogItems.TryGetValue(GetDefaultGrouping(systemType), out var groupingItems)
                ? groupingItems
                : new SelsatiaObservableCollection<ICatalogItemViewModel>();

            foreach (var deviceMainType in this.GetDeviceMainTypes(systemType))
            {
                var package = this.GetCurrentDevicePackage(deviceMainType, systemType);
                if (package != null)
                {
                    this.AddFunctions(systemCatalogItems, package);
                }
            }

            // Stores the list, whether new or reused. For a new list this is the step that makes
            // it visible to InitialAddFunctionCatalogItems and to later updates.
            this.systemSpecificFunctionCatalogItems[GetDefaultGrouping(systemType)] = systemCatalogItems;
        }

        /// <summary>
        /// Collects main types from all compatible packages of both collections and keeps each
        /// once. Example: three packages whose types map to the same main type give one entry, and
        /// therefore one shown device.
        /// </summary>
        private string[] GetDeviceMainTypes(SystemTypeEnum systemType)
        {
            return this.GetAllRelevantPackageModels(systemType)
                .Select(package => this.createDeviceType?.Invoke(package.Type).MainType)
                .Distinct().ToArray();
        }

        /// <summary>
        /// The device item is added first and its component items after it in the same list, and
        /// the search text is then published again for the new items.
        /// </summary>
        private void AddDeviceAndItsComponents(
            SelsatiaObservableCollection<ICatalogItemViewModel> children,
            IPackageDeviceModel packageDeviceModel)
        {
            children.Add(this.deviceCatalogItemViewModelFactory.CreateDeviceItem(packageDeviceModel));
            this.EvaluateDeviceComponents(children, packageDeviceModel);
            this.eventAggregator.GetEvent<DeviceLibraryFilterChangedEvent>().Publish(new DeviceLibraryFilterChangedEventArgs(this.searchText));
        }

        /// <summary>
        /// Maps every channel of every function of every sub-device to that sub-device's system
        /// type. Dictionary.Add throws ArgumentException if the same channel key turns up twice.
        /// </summary>
        private Dictionary<IPackageChannelModel, SystemTypeEnum> GetCatalogFunctionModelsFromPackage(IPackageDeviceModel packageDeviceModel)
        {
            var catalogFunctionModelsFromPackage = new Dictionary<IPackageChannelModel, SystemTypeEnum>();
            foreach (var subDevice in packageDeviceModel.SubDevices)
            {
                foreach (var function in subDevice.Functions)
                {
                    foreach (var channel in function.Channels)
                    {
                        catalogFunctionModelsFromPackage.Add(channel, subDevice.SystemType);
                    }
                }
            }

            return catalogFunctionModelsFromPackage;
        }

        /// <summary>
        /// Groups channels by their Group. Channels with a null or empty group become flat function
        /// items, passed 0. Each named group becomes one expander whose children are its items,
        /// passed 1. Example: channels A with group "", and B and C with group "Light", yield A and
        /// then an expander holding B and C. The body runs lazily, only when AddRange enumerates
        /// it.
        /// </summary>
        private IEnumerable<ICatalogItemViewModel> GetCatalogItemViewModels(IDictionary<IPackageChannelModel, SystemTypeEnum> catalogFunctionModelsFromPackage)
        {
            var packageGroupings = catalogFunctionModelsFromPackage.Keys.GroupBy(catalog => ((IPackageFunctionChannelModel)catalog)?.Group);

            foreach (var packageGrouping in packageGroupings)
            {
                var packageGroupingKey = packageGrouping?.FirstOrDefault();

                if (packageGroupingKey != null)
                {
                    // The system type of the group's first channel is used for every item of the
                    // group and for its expander.
                    catalogFunctionModelsFromPackage.TryGetValue(packageGroupingKey, out var systemType);
                    var packageItems = packageGrouping
                        .Select(packageItem =>
                            this.deviceCatalogItemViewModelFactory.CreateFunctionItem(
                                packageItem as IPackageFunctionChannelModel,
                                systemType,
                                string.IsNullOrEmpty(packageGrouping.Key) ? 0 : 1));

                    if (string.IsNullOrEmpty(packageGrouping.Key))
                    {
                        foreach (var packageItem in packageItems)
                        {
                            yield return packageItem;
                        }
                    }
                    else
                    {
                        // Items are created once here, when the collection constructor enumerates
                        // the Select. The expander receives this new list as its children.
                        var children = new SelsatiaObservableCollection<ICatalogItemViewModel>(packageItems);
                        yield return this.deviceCatalogItemViewModelFactory.CreateExpanderItem(systemType, children);
                    }
                }
            }
        }

        /// <summary>
        /// Function items are built from the package's channels and appended in a single AddRange.
        /// </summary>
        private void AddFunctions(
            SelsatiaObservableCollection<ICatalogItemViewModel> systemCatalogItems,
            IPackageDeviceModel packageDeviceModel)
        {
            var catalogFunctionModelsFromPackage = this.GetCatalogFunctionModelsFromPackage(packageDeviceModel);
            systemCatalogItems.AddRange(this.GetCatalogItemViewModels(catalogFunctionModelsFromPackage));
        }

        /// <summary>
        /// Only standalone components are listed. Each newly added component is followed by its
        /// sub-components of type Channel, and alarm components come after the components of each
        /// sub-device. A component skipped as a duplicate also skips its sub-components. Items are
        /// gathered in a local list and added to the grouping list in one AddRange at the end.
        /// </summary>
        private void EvaluateDeviceComponents(SelsatiaObservableCollection<ICatalogItemViewModel> systemCatalogItems, IPackageDeviceModel packageDeviceModel)
        {
            var components = new List<ICatalogItemViewModel>();
            foreach (var subDevice in packageDeviceModel.SubDevices)
            {
                foreach (var component in subDevice.Components.Where(component => component.Standalone))
                {
                    if (ShouldAdd(components, component))
                    {
                        components.Add(this.deviceCatalogItemViewModelFactory.CreateGenericComponentItem(component));

                        foreach (var subComponent in component.SubComponents.Where(subComponent => subComponent.Type.Equals(SubComponentType.Channel)))
                        {
                            if (ShouldAdd(components, subComponent))
                            {
                                components.Add(this.deviceCatalogItemViewModelFactory.CreateSubGenericComponentItem(component, subComponent));
                            }
                        }
                    }
                }

                foreach (var alarmComponent in subDevice.AlarmComponents)
                {
                    if (ShouldAdd(components, alarmComponent))
                    {
                        components.Add(this.deviceCatalogItemViewModelFactory.CreateAlarmComponentItem(alarmComponent));
                    }
                }
            }

            systemCatalogItems.AddRange(components);
        }

        /// <summary>
        /// Reconciles the discovered alarm components in the list with the discovered collection by
        /// HardwareId. Example: the list holds H1 and H2 and the collection holds H2 and H3, so H3
        /// is added and H1 removed. The search text is then published again.
        /// </summary>
        private void SyncDiscoveredAlarmDeviceChildren(
            SelsatiaObservableCollection<ICatalogItemViewModel> catalogItemViewModels)
        {
            var discoveredAlarmComponentViewModels = catalogItemViewModels.OfType<IDiscoveredAlarmComponentViewModel>().ToArray();
            var toAddViewModels =
                this.discoveredAlarmComponentViewModelCollection.ToList().Where(
                    discoveredComponent =>
                    !discoveredAlarmComponentViewModels.Any(
                        componentVm => discoveredComponent.HardwareId.Equals(componentVm.HardwareId))).ToArray();
            var toRemoveViewModels =
                discoveredAlarmComponentViewModels.Where(
                    componentVm =>
                    !this.discoveredAlarmComponentViewModelCollection.Any(
                        discoveredComponent => discoveredComponent.HardwareId.Equals(componentVm.HardwareId))).ToArray();

            catalogItemViewModels.AddRange(toAddViewModels);
            catalogItemViewModels.RemoveRange(toRemoveViewModels);
            this.eventAggregator.GetEvent<DeviceLibraryFilterChangedEvent>().Publish(new DeviceLibraryFilterChangedEventArgs(this.searchText));
        }

        /// <summary>
        /// The project collection wins outright: if it holds any compatible package for this main
        /// type and system type, the local collection is not consulted, even if it holds a newer
        /// one. Returns null when neither holds one.
        /// </summary>
        private IPackageDeviceModel GetCurrentDevicePackage(string mainType, SystemTypeEnum systemType)
        {
            var foundInProject = this.GetRelevantPackageModels(this.projectDevicePackageCollection, mainType, systemType);
            if (foundInProject.Any())
            {
                return this.GetLatestHardwareAndFirmware(foundInProject);
            }

            var foundInLocal = this.GetRelevantPackageModels(this.localDevicePackageCollection, mainType, systemType);
            if (foundInLocal.Any())
            {
                return this.GetLatestHardwareAndFirmware(foundInLocal);
            }

            return null;
        }

        /// <summary>
        /// Takes the highest HardwareIndex and then the latest version among packages with that
        /// index. Example: indices 1, 2 and 2 narrow to the two index-2 packages, and the newer of
        /// them is returned. Callers check Any first, because Max needs a non-empty sequence.
        /// </summary>
        private IPackageDeviceModel GetLatestHardwareAndFirmware(IDevicePackageCollectionQuery<IPackageDeviceModel> packageCollection)
        {
            var hardWareIndex = packageCollection.Max(package => package.HardwareIndex);
            return packageCollection.GetDevicesByIndex(hardWareIndex).GetLatestVersion();
        }

        /// <summary>
        /// Compatible packages of the system type from both collections, with duplicate entries
        /// removed.
        /// </summary>
        private IPackageDeviceModel[] GetAllRelevantPackageModels(SystemTypeEnum systemType)
        {
            return this.GetRelevantPackageModels(this.localDevicePackageCollection, systemType)
                .Concat(this.GetRelevantPackageModels(this.projectDevicePackageCollection, systemType)).Distinct().ToArray();
        }

        /// <summary>
        /// Filters by system type, then by compatibility. A null anywhere in the chain becomes an
        /// empty query, so callers can always call Any or Select.
        /// </summary>
        private IDevicePackageCollectionQuery<IPackageDeviceModel> GetRelevantPackageModels(
            IDevicePackageCollectionQuery<IPackageDeviceModel> packageQuery,
            SystemTypeEnum systemType)
        {
            return packageQuery.GetDevicesBySystemType(systemType)
                ?.GetDevicesByFilter(CheckForCompatibility) ?? new DevicePackageCollectionQuery<IPackageDeviceModel>();
        }

        /// <summary>
        /// Same fallback to an empty query, but the package must match both the system type and the
        /// main type before the compatibility check.
        /// </summary>
        private IDevicePackageCollectionQuery<IPackageDeviceModel> GetRelevantPackageModels(
            IDevicePackageCollectionQuery<IPackageDeviceModel> packageQuery,
            string mainType,
            SystemTypeEnum systemType)
        {
            bool FilterBySystemTypeAndMainType(IPackageDeviceModel package)
            {
                return this.FilterBySystemType(package, systemType) && this.FilterByMainType(package, mainType);
            }

            return packageQuery.GetDevicesByFilter(FilterBySystemTypeAndMainType)
                ?.GetDevicesByFilter(CheckForCompatibility) ?? new DevicePackageCollectionQuery<IPackageDeviceModel>();
        }

        /// <summary>
        /// A package is shown only if it is not a special device package, the OBVOBEX validator
        /// accepts it, and it is compatible with the project type.
        /// </summary>
        private bool CheckForCompatibility(IPackageDeviceModel package)
        {
            return !package.IsSpecialDevicePackage
                   && this.obvobexConfigurationValidator.ShouldShowValid(package)
                   && this.syriTroCompatibilityValidator.IsDeviceModelCompatibleToProjectType(package);
        }

        private bool FilterBySystemType(IPackageDeviceModel package, SystemTypeEnum systemType)
        {
            return systemType.Equals(package.SystemType);
        }

        private bool FilterByMainType(IPackageDeviceModel package, string mainType)
        {
            // Compares against the main type derived from the package Type. With a null delegate,
            // this is true only for a null mainType.
            return mainType == this.createDeviceType?.Invoke(package.Type).MainType;
        }

        /// <summary>
        /// Per main type, compares the package of the shown device with the one that should be
        /// shown now. Example: P1 is shown, and the project collection now holds P2 for the same
        /// main type. P1 and its components are removed from their grouping, P2 is added where
        /// GetGrouping places it, and that list is then purged of devices whose package has
        /// vanished.
        /// </summary>
        private void UpdateCatalogSystemSpecificWhenNecessary(SystemTypeEnum systemType)
        {
            foreach (var deviceMainType in this.GetAllRelevantPackageModels(systemType).Select(package => this.createDeviceType?.Invoke(package.Type).MainType).Distinct().ToArray())
            {
                var shouldBeShownPackage = this.GetCurrentDevicePackage(deviceMainType, systemType);
                var shownDevice = this.GetCurrentShownDeviceByType(systemType, deviceMainType);
                if (shouldBeShownPackage != null && (shownDevice == null || !shownDevice.Model.PackageId.Equals(shouldBeShownPackage.PackageId)))
                {
                    if (shownDevice != null)
                    {
                        var systemCatalogItems = this.groupedCatalogItems[this.GetGrouping(shownDevice.Model)];
                        this.RemoveDeviceAndItsChildren(systemCatalogItems, shownDevice);
                    }

                    var newSystemCatalogItems = this.groupedCatalogItems[this.GetGrouping(shouldBeShownPackage)];
                    this.AddDeviceAndItsComponents(newSystemCatalogItems, shouldBeShownPackage);
                    this.CheckForRemovedPackagesInCatalog(newSystemCatalogItems);
                }
            }

            // A main type whose last package is gone from both collections is not in the loop
            // above, so the groupings its devices can sit in are checked here as well.
            this.CheckForRemovedPackagesInCatalog(this.groupedCatalogItems[GetDefaultGrouping(systemType)]);
            this.CheckForRemovedPackagesInCatalog(this.groupedCatalogItems[DeviceCatalogGrouping.KeysWithoutCentralFunctions]);

            if (systemType == SystemTypeEnum.Alarm)
            {
                this.SyncDiscoveredAlarmDeviceChildren(this.groupedCatalogItems[DeviceCatalogGrouping.Alarm]);
            }
        }

        /// <summary>
        /// Every main type of the system type updates the shared function list of its default
        /// grouping. Function items whose package has left both collections are then removed.
        /// </summary>
        private void UpdateFunctionCatalogSystemSpecificWhenNecessary(SystemTypeEnum systemType)
        {
            var deviceMainTypes = this.GetAllRelevantPackageModels(systemType).Select(package => this.createDeviceType?.Invoke(package.Type).MainType).Distinct().ToArray();
            var systemFunctionItems = this.systemSpecificFunctionCatalogItems[GetDefaultGrouping(systemType)];
            foreach (var deviceMainType in deviceMainTypes)
            {
                var shouldBeShownPackage = this.GetCurrentDevicePackage(deviceMainType, systemType);
                if (shouldBeShownPackage != null)
                {
                    this.UpdateFunctionCatalogItems(systemFunctionItems, deviceMainType, shouldBeShownPackage);
                }
            }

            this.CheckForRemovedPackagesInFunctionCatalog(systemFunctionItems);
        }

        /// <summary>
        /// An item is removed if its package has left both collections, or if its package has this
        /// main type and is not the chosen package. Example: functions of P1 are shown and P2 is
        /// chosen for the same main type, so all P1 items go and every P2 channel is added. If the
        /// chosen package is already shown, nothing is removed, and channels whose Id is present
        /// are skipped.
        /// </summary>
        private void UpdateFunctionCatalogItems(
            SelsatiaObservableCollection<ICatalogItemViewModel> systemCatalogItems,
            string deviceMainType,
            IPackageDeviceModel shouldBeShownPackage)
        {
            var flatFunctionItems = this.GetFlatFunctionList(systemCatalogItems).ToArray();
            var toBeRemovedItems = flatFunctionItems.Where(item => this.GetAvailablePackageDeviceModel(item.Model.PackageId) == null ||
                                                                    deviceMainType.Equals(this.GetPackageMainType(item.Model.PackageId))
                                                                    && (!this.IsDevicePackageExisting(item.Model) ||
                                                                        !item.Model.PackageId.Equals(shouldBeShownPackage.PackageId))).ToArray();

            if (toBeRemovedItems.Any())
            {
                this.RemoveFunctionCatalogItems(systemCatalogItems, toBeRemovedItems);
            }

            // The flat list is recomputed after the removal so that removed items no longer block
            // channels from being added again.
            flatFunctionItems = this.GetFlatFunctionList(systemCatalogItems).ToArray();
            // Existing items count as belonging to this main type when their PackageId starts with
            // the main type string; only their Ids are compared against the chosen package's
            // channels.
            var catalogFunctionModelsFromPackage = this.GetCatalogFunctionModelsFromPackage(shouldBeShownPackage)
                .Where(functionWithSystemType => !flatFunctionItems.Where(item => item.Model.PackageId.StartsWith(deviceMainType))
                    .Any(item => item.Model.Id.Equals(((IPackageFunctionChannelModel)functionWithSystemType.Key).Id)))
                .ToDictionary(item => item.Key, item => item.Value);

            systemCatalogItems.AddRange(this.GetCatalogItemViewModels(catalogFunctionModelsFromPackage));
        }

        /// <summary>
        /// An item is removed from the top level if it sits there, otherwise from any expander
        /// whose children contain it. Afterwards every expander left without children is dropped
        /// from the list, including ones that were already empty.
        /// </summary>
        private void RemoveFunctionCatalogItems(SelsatiaObservableCollection<ICatalogItemViewModel> systemCatalogItems, IDeviceFunctionViewModel[] toBeRemovedItems)
        {
            foreach (var item in toBeRemovedItems)
            {
                if (systemCatalogItems.Contains(item))
                {
                    systemCatalogItems.Remove(item);
                }
                else
                {
                    var catalogExpanderItemViewModels = systemCatalogItems.OfType<ICatalogExpanderItemViewModel>().ToArray();
                    if (catalogExpanderItemViewModels.Any())
                    {
                        foreach (var catalogExpanderItemViewModel in catalogExpanderItemViewModels)
                        {
                            // A function can be inside an expander's children and not at the top
                            // level. Only children held in a SelsatiaObservableCollection can be
                            // removed here.
                            if (catalogExpanderItemViewModel.Children.Contains(item)
                                && catalogExpanderItemViewModel.Children is SelsatiaObservableCollection<ICatalogItemViewModel> selsatiaChildren && selsatiaChildren.Any())
                            {
                                selsatiaChildren.Remove(item);
                            }
                        }
                    }
                }
            }

            var expanderItems = systemCatalogItems.OfType<ICatalogExpanderItemViewModel>().ToArray();
            if (expanderItems.Any())
            {
                foreach (var expanderItem in expanderItems)
                {
                    if (!expanderItem.Children.Any())
                    {
                        systemCatalogItems.Remove(expanderItem);
                    }
                }
            }
        }

        /// <summary>
        /// Flattens one level of expanders. A child that is not a function view model is yielded as
        /// null by the as-cast. The iteration is lazy over the live list, so callers take a ToArray
        /// snapshot before removing anything.
        /// </summary>
        private IEnumerable<IDeviceFunctionViewModel> GetFlatFunctionList(IObservableCollection<ICatalogItemViewModel> systemCatalogItems)
        {
            foreach (var catalogItemViewModel in systemCatalogItems)
            {
                if (catalogItemViewModel is IDeviceFunctionViewModel function)
                {
                    yield return function;
                    continue;
                }

                if (catalogItemViewModel is ICatalogExpanderItemViewModel catalogExpanderItem)
                {
                    foreach (var collectionItem in catalogExpanderItem.Children)
                    {
                        yield return collectionItem as IDeviceFunctionViewModel;
                    }
                }
            }
        }

        /// <summary>
        /// Looks in the project collection first and in the local one only when that gives null.
        /// The result is null only when both give null.
        /// </summary>
        private IPackageDeviceModel GetAvailablePackageDeviceModel(string packageId)
        {
            return this.projectDevicePackageCollection[packageId] ?? this.localDevicePackageCollection[packageId];
        }

        /// <summary>
        /// Existence check used for device catalog items.
        /// </summary>
        private bool IsDevicePackageExisting(IPackageModelBase packageItemModel)
        {
            return this.GetAvailablePackageDeviceModel(packageItemModel.PackageId) != null;
        }

        /// <summary>
        /// Same existence check, used for function items whose models are IPackageData.
        /// </summary>
        private bool IsDevicePackageExisting(IPackageData packageItemModel)
        {
            return this.GetAvailablePackageDeviceModel(packageItemModel.PackageId) != null;
        }

        /// <summary>
        /// Null when the package is in neither collection, so such items never match a main type in
        /// UpdateFunctionCatalogItems.
        /// </summary>
        private string GetPackageMainType(string packageId)
        {
            var availablePackage = this.GetAvailablePackageDeviceModel(packageId);
            if (availablePackage != null)
            {
                return this.createDeviceType?.Invoke(availablePackage.Type).MainType;
            }

            return null;
        }

        /// <summary>
        /// Removes every device item whose package has left both collections, along with its
        /// component items. The snapshot is taken before removal because RemoveDeviceAndItsChildren
        /// changes this same list. A null list is ignored.
        /// </summary>
        private void CheckForRemovedPackagesInCatalog(SelsatiaObservableCollection<ICatalogItemViewModel> systemCatalogItems)
        {
            systemCatalogItems?.OfType<IDeviceCatalogItemViewModel>()
                .Where(deviceItem => !this.IsDevicePackageExisting(deviceItem.Model))
                .ToArray()
                .ForEach(device => this.RemoveDeviceAndItsChildren(systemCatalogItems, device));
        }

        /// <summary>
        /// Each stale function goes through RemoveFunction, so expanders it leaves empty are
        /// dropped as well.
        /// </summary>
        private void CheckForRemovedPackagesInFunctionCatalog(SelsatiaObservableCollection<ICatalogItemViewModel> systemCatalogItems)
        {
            // Top-level function items and those inside expanders are checked, so the functions
            // of a package gone from both collections are dropped also when no main type of the
            // system type is left to run UpdateFunctionCatalogItems.
            this.GetFlatFunctionList(systemCatalogItems)
                .Where(functionCatalogItem => !this.IsDevicePackageExisting(functionCatalogItem.Model))
                .ToArray()
                .ForEach(function => this.RemoveFunction(systemCatalogItems, function));
        }

        private IDeviceCatalogItemViewModel GetCurrentShownDeviceByType(SystemTypeEnum systemType, string deviceMainType)
        {
            // Con41 devices in a SyriTro project can sit in KeysWithoutCentralFunctions
            // instead of their default grouping. Both lists are searched, so the shown device is
            // found wherever GetGrouping placed it. The first device whose main type matches wins.
            var allShownDevices = this.groupedCatalogItems[GetDefaultGrouping(systemType)].Concat(this.groupedCatalogItems[DeviceCatalogGrouping.KeysWithoutCentralFunctions]);
            // A null main type matches nothing, since the null-conditional Equals falls back to
            // false.
            return allShownDevices.OfType<IDeviceCatalogItemViewModel>().FirstOrDefault(
                deviceVm => deviceMainType?.Equals(this.createDeviceType?.Invoke(deviceVm.Model.Type).MainType) ?? false);
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        private void RemoveDeviceAndItsChildren(
            SelsatiaObservableCollection<ICatalogItemViewModel> systemCatalogItems,
            IDeviceCatalogItemViewModel deviceCatalogItemViewModel)
        {
            // The device item and every generic component, sub-component and alarm component item
            // in the same list with an equal PackageId are removed together, matching what
            // AddDeviceAndItsComponents put there.
            systemCatalogItems.Remove(deviceCatalogItemViewModel);

            var toBeRemoved =
                systemCatalogItems.OfType<IDeviceGenericComponentViewModel>().Where(
                    component => component.Model.PackageId.Equals(deviceCatalogItemViewModel.Model.PackageId)).ToArray();
            if (toBeRemoved.Any())
            {
                systemCatalogItems.RemoveRange(toBeRemoved);
            }

            var toBeRemovedSubComponents =
                systemCatalogItems.OfType<IDeviceSubComponentViewModel>().Where(
                    component => component.Model.PackageId.Equals(deviceCatalogItemViewModel.Model.PackageId)).ToArray();
            if (toBeRemovedSubComponents.Any())
            {
                systemCatalogItems.RemoveRange(toBeRemovedSubComponents);
            }

            var toBeRemovedAlarmComponents =
                systemCatalogItems.OfType<IDeviceAlarmComponentViewModel>().Where(
                    component => component.Model.PackageId.Equals(deviceCatalogItemViewModel.Model.PackageId)).ToArray();
            if (toBeRemovedAlarmComponents.Any())
            {
                systemCatalogItems.RemoveRange(toBeRemovedAlarmComponents);
            }
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        private void RemoveFunction(
            SelsatiaObservableCollection<ICatalogItemViewModel> systemCatalogItems,
            IDeviceFunctionViewModel function)
        {
            // Wraps the single function in an array so it shares the top-level, expander and
            // empty-expander handling of RemoveFunctionCatalogItems.
            this.RemoveFunctionCatalogItems(systemCatalogItems, new[] { function });
        }

        private void CheckCurrentShownCatalogItemsAndUpdateWhenNecessary()
        {
            // Nothing is reconciled without an open project; after a close, the lists stay empty
            // until a change arrives while a project is open.
            if (this.currentProjectProvider.IsProjectOpen())
            {
                // An empty CatalogItems means the catalog was cleared on project close, so a full
                // initial build runs instead of the incremental update.
                if (!this.CatalogItems.Any())
                {
                    this.InitialAddCatalogItems();
                    return;
                }

                foreach (var systemType in AvailableSystemTypes)
                {
                    this.UpdateCatalogSystemSpecificWhenNecessary(systemType);
                }
            }
        }

        private void CheckCurrentShownFunctionCatalogItemsAndUpdateWhenNecessary()
        {
            if (this.currentProjectProvider.IsProjectOpen())
            {
                // Same rule as the device catalog: an empty function catalog is rebuilt
                // completely, otherwise each system type is updated in place.
                if (!this.FunctionCatalogItems.Any())
                {
                    this.InitialAddFunctionCatalogItems();
                    return;
                }

                foreach (var systemType in AvailableSystemTypes)
                {
                    this.UpdateFunctionCatalogSystemSpecificWhenNecessary(systemType);
                }
            }
        }

        private void OnLocalPackagesChanged()
        {
            // Package changes affect both catalogs, so both reconciliations are handed to
            // Dispatch.Action, device catalog first.
            Dispatch.Action(this.CheckCurrentShownCatalogItemsAndUpdateWhenNecessary);
            Dispatch.Action(this.CheckCurrentShownFunctionCatalogItemsAndUpdateWhenNecessary);
        }

        private void OnProjectPackagesChanged()
        {
            Dispatch.Action(this.CheckCurrentShownCatalogItemsAndUpdateWhenNecessary);
            Dispatch.Action(this.CheckCurrentShownFunctionCatalogItemsAndUpdateWhenNecessary);
        }

        private void OnDiscoveredAlarmComponentsChanged()
        {
            // Discovered alarm components appear only in the device catalog, so only that one is
            // reconciled.
            Dispatch.Action(this.CheckCurrentShownCatalogItemsAndUpdateWhenNecessary);
        }

        private void OnProjectClosing()
        {
            // Clearing the dictionaries matters for what follows. After a close, the next package
            // change finds CatalogItems empty and runs InitialAddCatalogItems again, which calls
            // Dictionary.Add for every grouping. Any entry left behind would make that Add throw
            // on a duplicate key, and a function list left behind would get its functions twice.
            this.catalogItems.Clear();
            this.functionCatalogItems.Clear();
            // Each grouping list is emptied through ClearWithoutEventing before the dictionary
            // drops its entries.
            this.groupedCatalogItems.ForEach(item => item.Value.ClearWithoutEventing());
            this.groupedCatalogItems.Clear();
            this.systemSpecificFunctionCatalogItems.Clear();
        }

        private void UpdateSearchText(DeviceLibraryFilterChangedEventArgs eventArgs)
        {
            // Only stores the text; the next time items are added, it is published again.
            this.searchText = eventArgs.SearchText;
        }
    }
}
