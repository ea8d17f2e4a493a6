using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Threading;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Logging;
using Prism.Events;
using ClosingProjectEvent = Selsatia.Sollemex.Core.Contracts.Projects.ClosingProjectEvent;

namespace Selsatia.Sollemex.Core.Device
{
    using Resources = Selsatia.Sollemex.Resources.Resources;
    /// <summary>
    /// Provider for devices.
    /// </summary>
    public class DevicesCollectionProvider : IDevicesCollectionProvider
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DevicesCollectionProvider));
        private static readonly string AlarmApplicationTag = Resources.ApplicationTagAlarm;
        private readonly SelsatiaObservableCollection<IPhysicalDeviceModel> allDeviceModelCollection = new SelsatiaObservableCollection<IPhysicalDeviceModel>();

        private readonly IEnumerable<ISystemSettingsService> systemSettingsServices;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IFilteredCollectionFactory filteredCollectionFactory;
        private readonly IDiscoveredDeviceCollection discoveredDeviceCollection;
        private readonly ITagFactory tagFactory;
        private readonly IModelCreator modelCreator;
        private readonly ICurrentProjectProvider projectProvider;

        private IObservableCollection<IPhysicalDeviceModel> pairedDevices;

        ///<summary>
        /// If <see cref="DiscoveredDeviceModel"/> is paired, and unpaired again afterwards it doesn't get discovered anymore, 
        /// so keeping track of all un-currentProjectPartPaired discovered devices
        ///</summary>
        private IObservableCollection<IDiscoveredDeviceModel> newDiscoveredDeviceModelCollection;

        private readonly IList<IWeakCollectionChangeHandler> projectPartDeviceCollectionObserver = new List<IWeakCollectionChangeHandler>();

        public DevicesCollectionProvider(IEventAggregator eventAggregator,
            IEnumerable<ISystemSettingsService> systemSettingsServices,
            IRepositoryFactory repositoryFactory,
            IFilteredCollectionFactory filteredCollectionFactory,
            ITagFactory tagFactory,
            IModelCreator modelCreator,
            ICurrentProjectProvider projectProvider,
            IDiscoveredDeviceCollection discoveredDeviceCollection)
        {
            this.tagFactory = tagFactory;
            this.modelCreator = modelCreator;
            this.projectProvider = projectProvider;
            this.discoveredDeviceCollection = discoveredDeviceCollection;
            this.systemSettingsServices = systemSettingsServices;
            this.repositoryFactory = repositoryFactory;
            this.filteredCollectionFactory = filteredCollectionFactory;

            // A null aggregator or event is tolerated; the provider then only loads once and never
            // resets.
            eventAggregator?.GetEvent<ClosingProjectEvent>()
                ?.Subscribe(_ => HandleCloseProject());

            eventAggregator?.GetEvent<OpenedProjectEvent>()
                ?.Subscribe(_ => InitializePhysicalDevices());

            // Devices are loaded once here for any project already open; later opens reload
            // through the event above.
            InitializePhysicalDevices();
        }

        /// <summary>
        /// Gets observable collection of all <see cref="IPhysicalDeviceModel"/>.
        /// </summary>
        /// <returns>Observable collection of all <see cref="IPhysicalDeviceModel"/>.</returns>
        public IObservableCollection<IPhysicalDeviceModel> GetAllPhysicalDevices()
        {
            return allDeviceModelCollection;
        }

        /// <summary>
        /// Gets observable collection of all physical <paramref name="systemSettingsModel"/>. 
        /// </summary>
        /// <param name="systemSettingsModel">System settings to read devices.</param>
        /// <returns>Observable collection of all <see cref="IPhysicalDeviceModel"/> in <see cref="ISystemSettingsModel"/>.</returns>
        public IObservableCollection<IPhysicalDeviceModel> GetPhysicalDevices(ISystemSettingsModel systemSettingsModel)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                // The repository is disposed on return; the returned collection is handed back as
                // the repository produced it.
                return GetPhysicalDevices(systemSettingsModel, repository);
            }
        }

        /// <summary>
        /// Gets all <see cref="ISubDeviceModel"/>s of type <see cref="TSubDeviceModel"/>  based on a given <paramref name="physicalDevice"/>.
        /// </summary>
        /// <typeparam name="TDeviceModel">Type of the <see cref="ISubDeviceModel"/> to get the device from. Use <see cref="ISubDeviceModel"/> to get all.</typeparam>
        /// <param name="physicalDevice">Physical <see cref="ISubDeviceModel"/> to get the sub devices from.</param>
        /// <param name="repository">The repository to get the data from. Can be null.</param> 
        /// <returns>All <see cref="ISubDeviceModel"/>s of type <see cref="TDeviceModel"/> of the given <paramref name="physicalDevice"/> or null if not found.</returns>
        public IEnumerable<TDeviceModel> GetSubDevices<TDeviceModel>(IPhysicalDeviceModel physicalDevice, IRepository repository = null) where TDeviceModel : class, ISubDeviceModel
        {
            using (var repo = repositoryFactory.CreateRepository(repository))
            {
                // A caller-supplied repository is passed through to the factory so the lookup can
                // share it.
                return repo.GetChildCollection<TDeviceModel>(physicalDevice, QualifiedName.SubDevices);
            }
        }

        /// <summary>
        /// Gets all <paramref name="matchSubDevice"/> of type <see cref="TSubDeviceModel"/>  based on a given <paramref name="physicalDevice"/>.
        /// </summary>
        /// <typeparam name="TSubDeviceModel">Type of the <see cref="ISubDeviceModel"/> to get the device from. Use <see cref="ISubDeviceModel"/> to get all.</typeparam>
        /// <param name="physicalDevice">Physical <see cref="IPhysicalDeviceModel"/> to get the sub devices from.</param>
        /// <param name="matchSubDevice">A <see cref="Predicate{T}"/> delegate which matching choice for <see cref="ISubDeviceModel"/></param>
        /// <param name="repository">The repository to get the data from. Can be null.</param>
        /// <returns>All <see cref="TSubDeviceModel"/>s of type <see cref="TSubDeviceModel"/> of the given <paramref name="physicalDevice"/> or null if not found.</returns>
        public IEnumerable<TSubDeviceModel> GetSubDevicesBy<TSubDeviceModel>(IPhysicalDeviceModel physicalDevice, Predicate<TSubDeviceModel> matchSubDevice, IRepository repository = null) where TSubDeviceModel : class, ISubDeviceModel
        {
            var subDevices = GetSubDevices<TSubDeviceModel>(physicalDevice, repository);

            // A null sub-device result stays null rather than becoming an empty sequence.
            return subDevices?.Where(sd => matchSubDevice(sd));
        }

        /// <summary>
        /// Gets the <see cref="IPhysicalDeviceModel"/> based on a <paramref name="predicate"/>.
        /// </summary>
        /// <param name="predicate">Predicate expression.</param>
        /// <returns>Collection of <see cref="IPhysicalDeviceModel"/>s.</returns>
        public IObservableCollection<IPhysicalDeviceModel> GetPhysicalDevicesBy(Predicate<IPhysicalDeviceModel> predicate)
        {
            // The result is a live filtered view over all devices, not a snapshot.
            return filteredCollectionFactory.Create(GetAllPhysicalDevices(), predicate);
        }

        /// <summary>
        /// Gets all <see cref="IPhysicalDeviceModel"/> and all their <see cref="ISubDeviceModel"/> matching <paramref name="matchDevice"/> and <paramref name="matchSubDevice"/>.
        /// </summary>
        /// <typeparam name="TSubDevice">Type of the <see cref="ISubDeviceModel"/> to get the device from. Use <see cref="ISubDeviceModel"/> to get all.</typeparam> 
        /// <param name="matchDevice">Predicate for matching <see cref="IPhysicalDeviceModel"/>s.</param> 
        /// <param name="matchSubDevice">Predicate for matching <see cref="ISubDeviceModel"/>.</param>   
        /// <returns>Tuples of <see cref="IPhysicalDeviceModel"/>s with it matching <see cref="ISubDeviceModel"/>s.</returns>
        public IList<Tuple<IPhysicalDeviceModel, IEnumerable<TSubDevice>>> GetPhysicalDeviceWithSubDeviceBy<TSubDevice>(Predicate<IPhysicalDeviceModel> matchDevice,
            Predicate<TSubDevice> matchSubDevice) where TSubDevice : class, ISubDeviceModel
        {
            var results = new List<Tuple<IPhysicalDeviceModel, IEnumerable<TSubDevice>>>();
            var devices = GetPhysicalDevicesBy(matchDevice);

            foreach (var physicalDevicePackage in devices)
            {
                // Sub-devices are filtered lazily, so the predicate runs only when each result is
                // enumerated.
                var subDevices = GetSubDevicesBy(physicalDevicePackage, matchSubDevice);

                results.Add(new Tuple<IPhysicalDeviceModel, IEnumerable<TSubDevice>>(physicalDevicePackage, subDevices));
            }

            return results;
        }

        /// <summary>
        /// Gets a <see cref="IPhysicalDeviceModel"/> based on a <paramref name="predicate"/>.
        /// </summary>
        /// <param name="predicate">Predicate expression</param>
        /// <returns>Matched <see cref="IPhysicalDeviceModel"/> or null.</returns>
        public IPhysicalDeviceModel GetPhysicalDeviceBy(Predicate<IPhysicalDeviceModel> predicate)
        {
            return GetPhysicalDeviceBy(GetAllPhysicalDevices(), predicate);
        }

        /// <summary>
        /// Gets a <see cref="IPhysicalDeviceModel"/> based on a <paramref name="predicate"/>.
        /// </summary>
        /// <param name="devices">Devices that should be matched.</param>
        /// <param name="predicate">Predicate expression</param>
        /// <returns>Matched <see cref="IPhysicalDeviceModel"/> or null.</returns>
        public IPhysicalDeviceModel GetPhysicalDeviceBy(IEnumerable<IPhysicalDeviceModel> devices, Predicate<IPhysicalDeviceModel> predicate)
        {
            // Returns the first match in collection order, or null when none match.
            return devices.FirstOrDefault(dev => predicate(dev));
        }

        /// <summary>
        /// Gets all <see cref="IPhysicalDeviceModel"/>s with a <see cref="IPhysicalDeviceModel"/> available.
        /// </summary>
        /// <returns>A synchronized observable collection of all paired devices in all projects.</returns>
        public IObservableCollection<IPhysicalDeviceModel> GetAllPairedDevices()
        {
            if (pairedDevices == null)
            {
                var allPhysicalDevices = GetAllPhysicalDevices();
                // Paired means a non-empty DeviceId; the filter re-evaluates a device when its
                // DeviceId property changes, and the result is cached until the project closes.
                pairedDevices = new SelsatiaPropertyFilteredObservableCollection<IPhysicalDeviceModel>(m => !string.IsNullOrEmpty(m.DeviceId), allPhysicalDevices);
            }

            return pairedDevices;
        }

        /// <summary>
        /// Gets all <see cref="IDiscoveredDeviceModel"/>s which are discovered but not paired.
        /// In <see cref="IDiscoveredDeviceModel"/> contained in the <see cref="ISystemSettingsModel.Devices"/> from the projectParts.
        /// </summary>
        /// <returns>A synchronized observable collection of all not currently paired discovered devices.</returns>
        public IObservableCollection<IDiscoveredDeviceModel> GetNotInCurrentProjectPairedDiscoveredDeviceModels()
        {
            if (newDiscoveredDeviceModelCollection == null)
            {
                var newDiscoveredDeviceModels = new SelsatiaObservableCollection<IDiscoveredDeviceModel>();

                // Both observers are attached before the initial fill so changes arriving during
                // the fill are not lost; the field is assigned only once the list is complete.
                UpdateNewDevicesListOnPairedDevicesCollectionChanges(newDiscoveredDeviceModels);
                UpdateNewDevicesListOnDiscoveredDevicesCollectionChanges(newDiscoveredDeviceModels);

                InitializeNewDevicesList(newDiscoveredDeviceModels);

                newDiscoveredDeviceModelCollection = newDiscoveredDeviceModels;
            }

            return newDiscoveredDeviceModelCollection;
        }

        /// <summary>
        /// Gets all device collections.
        /// </summary>
        /// <returns>List of device collections.</returns>
        public IEnumerable<IObservableCollection<IPhysicalDeviceModel>> GetDeviceCollections()
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                foreach (var projectPart in systemSettingsServices.Select(pp => pp.SystemSettings).Where(pp => pp != null))
                {
                    // The repository stays open until the caller finishes enumerating, because it
                    // is disposed only when the iterator ends; settings services with no system
                    // settings are skipped.
                    yield return GetPhysicalDevices(projectPart, repository);
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="IPhysicalDeviceModel"/> of a given <see cref="ISubDeviceModel"/>.
        /// </summary>
        /// <param name="subDeviceModel">The <see cref="ISubDeviceModel"/> to get the parent <see cref="IPhysicalDeviceModel"/> from.</param>
        /// <param name="repository">Optional repository.</param>
        /// <returns>The <see cref="IPhysicalDeviceModel"/> of the <paramref name="subDeviceModel"/> or <c>null</c> if no parent could be found.</returns>
        public IPhysicalDeviceModel GetPhysicalDeviceBySubDevice(ISubDeviceModel subDeviceModel, IRepository repository = null)
        {
            using (var repo = repositoryFactory.CreateRepository(repository))
            {
                return repo.GetParent<IPhysicalDeviceModel>(subDeviceModel);
            }
        }

        /// <summary>
        /// Observes pairedDevices changes and updates <paramref name="newDiscoveredDeviceModels"/> immediate.
        /// </summary> 
        /// <param name="newDiscoveredDeviceModels">New device models to monitor. Not all discovered devices could be paired, but the ones in the system should be paired. Devices which are not paired can be found in the multicast device list.</param>
        private void UpdateNewDevicesListOnPairedDevicesCollectionChanges(SelsatiaObservableCollection<IDiscoveredDeviceModel> newDiscoveredDeviceModels)
        {
            var pDevices = GetAllPairedDevices();
            new CollectionObserverFactory()
                .Observe(pDevices)
                .OnChangeDo(args =>
                 {
                     DispatcherWrapper dispatcherWrapper = new DispatcherWrapper();
                     dispatcherWrapper.Action(() =>
                     {
                         UpdateNewDiscoveredDeviceCollectionForPairedDevices(args, newDiscoveredDeviceModels);
                     }, DispatcherPriority.Normal, true);
                 })
                .Register(newDiscoveredDeviceModels);
        }

        /// <summary>
        /// Observes <see cref="discoveredDeviceCollection"/> changes and updates <paramref name="newDiscoveredDeviceModels"/> immediate.
        /// </summary>  
        /// <param name="newDiscoveredDeviceModels">New device models to monitor. Not all discovered devices could be paired, but the ones in the system should be paired. Devices which are not paired can be found in the multicast device list.</param>
        private void UpdateNewDevicesListOnDiscoveredDevicesCollectionChanges(SelsatiaObservableCollection<IDiscoveredDeviceModel> newDiscoveredDeviceModels)
        {
            new CollectionObserverFactory()
                .Observe(discoveredDeviceCollection)
                .OnChangeDo(args =>
                {
                    DispatcherWrapper dispatcherWrapper = new DispatcherWrapper();
                    dispatcherWrapper.Action(() =>
                    {
                        UpdateNewDiscoveredDeviceCollectionForDiscoveredDevices(args, newDiscoveredDeviceModels);
                    }, DispatcherPriority.Normal, true);
                })
                .Register(newDiscoveredDeviceModels);
        }

        /// <summary>
        /// Initializes <paramref name="newDiscoveredDeviceModels"/> with all <see cref="IDiscoveredDeviceModel"/> from <see cref="discoveredDeviceCollection"/>.
        /// </summary>
        /// <param name="newDiscoveredDeviceModels">New device models to monitor. Not all discovered devices could be paired, but the ones in the system should be paired. Devices which are not paired can be found in the multicast device list.</param>
        private void InitializeNewDevicesList(ICollection<IDiscoveredDeviceModel> newDiscoveredDeviceModels)
        {
            // A snapshot is iterated so the loop is not affected if the discovered collection
            // changes meanwhile.
            foreach (var discoveredDeviceModel in discoveredDeviceCollection.ToList())
            {
                AddNewDiscoveredDeviceModelIfNotPaired(discoveredDeviceModel, newDiscoveredDeviceModels);
            }
        }

        /// <summary>
        /// Adds a new <see cref="IDiscoveredDeviceModel"/> when is not already contained in <paramref name="newDiscoveredDeviceModels"/>.
        /// </summary>
        /// <param name="discoveredDeviceModel">Device to add when it is unpaired</param>
        /// <param name="newDiscoveredDeviceModels">Added device will be available her</param>
        private void AddNewDiscoveredDeviceModelIfNotPaired(IDiscoveredDeviceModel discoveredDeviceModel, ICollection<IDiscoveredDeviceModel> newDiscoveredDeviceModels)
        {
            // Uid is the identity here: a device already listed with the same Uid is not added
            // twice, even if it is a different instance.
            if (newDiscoveredDeviceModels.Any(d => d.Uid == discoveredDeviceModel.Uid))
                return;

            // A gateway never counts as paired here, so a gateway whose DeviceId equals the
            // discovered Uid is still listed as new; any other device with a matching DeviceId
            // keeps the discovered device out.
            var isNotPaired = GetAllPairedDevices().All(pd => (pd.DeviceId != discoveredDeviceModel.Uid) || pd.SystemType == SystemTypeEnum.Gateway);
            if (isNotPaired)
                newDiscoveredDeviceModels.Add(discoveredDeviceModel);
        }

        /// <summary>
        /// Updates new discovered device collection for devices discovered (later in time).
        /// </summary> 
        /// <param name="obj">changed event args</param>
        /// <param name="newDiscoveredDeviceModels">New device models to update. Not all discovered devices could be paired, but the ones in the system should be paired. Devices which are not paired can be found in the multicast device list.</param>
        private void UpdateNewDiscoveredDeviceCollectionForDiscoveredDevices(NotifyCollectionChangedEventArgs obj, SelsatiaObservableCollection<IDiscoveredDeviceModel> newDiscoveredDeviceModels)
        {
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    // Removed discovered devices are taken out by instance; a reset of the
                    // discovered collection empties the new list completely.
                    foreach (var oldDiscoveredDeviceModel in obj.OldItems.OfType<IDiscoveredDeviceModel>())
                        newDiscoveredDeviceModels.Remove(oldDiscoveredDeviceModel);

                    break;
                case NotifyCollectionChangedAction.Add:
                    foreach (var newDiscoveredDeviceModel in obj.NewItems.OfType<IDiscoveredDeviceModel>()) 
                        AddNewDiscoveredDeviceModelIfNotPaired(newDiscoveredDeviceModel, newDiscoveredDeviceModels);

                    break;
                case NotifyCollectionChangedAction.Reset:
                    newDiscoveredDeviceModels.Clear();
                    break;
            }
        }

        /// <summary>
        /// Updates new discovered device collection with devices already paired.
        /// </summary>
        /// <param name="obj">changed event args</param>
        /// <param name="newDiscoveredDeviceModels">New device models to update. Not all discovered devices could be paired, but the ones in the system should be paired. Devices which are not paired can be found in the multicast device list.</param>
        private void UpdateNewDiscoveredDeviceCollectionForPairedDevices(NotifyCollectionChangedEventArgs obj, ICollection<IDiscoveredDeviceModel> newDiscoveredDeviceModels)
        {
            // Runs on the dispatcher from a collection-change callback, so any exception is logged
            // and swallowed to keep the observer alive.
            try
            {
                switch (obj.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (var newDevice in obj.NewItems.OfType<IPhysicalDeviceModel>())
                        {
                            // The discovered collection is indexed by the paired device's
                            // DeviceId; a null result means the device was paired before it was
                            // seen on the network, so it is logged and skipped rather than failing
                            // the whole batch.
                            var discoveredDevice = discoveredDeviceCollection[newDevice.DeviceId];
                            if (discoveredDevice == null)
                            {
                                // if the device is not yet discovered the continue in the foreach loop
                                Log.Error("paired device: " + newDevice.DeviceId + " not yet discovered!");
                                continue;
                            }

                            var deviceTags = tagFactory.GetApplicationTagsFromDevicePackage(discoveredDevice.PackageId);

                            // Only discovered devices whose package lacks the alarm application
                            // tag are dropped on pairing; alarm-tagged devices stay listed as new
                            // even after they are paired.
                            if (!deviceTags.ToArray().Contains(AlarmApplicationTag))
                            {
                                newDiscoveredDeviceModels.Remove(discoveredDevice);
                            }
                        }

                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (var discoveredDeviceModel in discoveredDeviceCollection)
                        {
                            if (newDiscoveredDeviceModels.Contains(discoveredDeviceModel))
                                continue;

                            // When a paired device goes away, every discovered device is rechecked
                            // rather than just the removed one, so anything no longer matched by a
                            // paired DeviceId comes back into the new list; unlike the add path, a
                            // gateway with a matching DeviceId counts as paired here.
                            var isNotPaired = GetAllPairedDevices().All(pd => pd.DeviceId != discoveredDeviceModel.Uid);
                            if (isNotPaired)
                                newDiscoveredDeviceModels.Add(discoveredDeviceModel);
                        }

                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // A reset of the paired list rebuilds from the full discovered collection;
                        // entries already present are kept, since adding skips duplicate Uids.
                        InitializeNewDevicesList(newDiscoveredDeviceModels);
                        UpdateNewDevicesCollection(newDiscoveredDeviceModels);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private void UpdateNewDevicesCollection(ICollection<IDiscoveredDeviceModel> newDiscoveredDeviceModels)
        {
            var pDevices = GetAllPairedDevices();
            foreach (var newDiscoveredDeviceModel in newDiscoveredDeviceModels.ToList())
            {
                if (pDevices.Any(pd => pd.DeviceId == newDiscoveredDeviceModel.Uid))
                    newDiscoveredDeviceModels.Remove(newDiscoveredDeviceModel);
            }
        }

        /// <summary>
        /// Initializes physical devices with devices from systemSettingsService.
        /// </summary>
        private void InitializePhysicalDevices()
        {
            Log.Debug("InitializePhysicalDevices");

            // Clearing first makes a reload after opening a project replace the previous device
            // list rather than append to it.
            allDeviceModelCollection.Clear();
            foreach (var devices in GetDeviceCollections())
            {
                devices.Foreach(allDeviceModelCollection.Add);
                // The handler is kept in a list so it is not collected while the project is open;
                // every change in a project part's device list triggers a full resync through the
                // dispatcher.
                projectPartDeviceCollectionObserver.Add(new WeakCollectionChangeHandler(devices, _ => new DispatcherWrapper().Action(DevicesChanged, DispatcherPriority.Normal, false)));

                // Each project part's devices get commissioning states as soon as they are loaded;
                // devices that already have one are left alone.
                CreateDeviceCommissioningState(devices.ToArray());
            }

            Log.Debug("Done InitializePhysicalDevices");
        }

        private IObservableCollection<IPhysicalDeviceModel> GetPhysicalDevices(ISystemSettingsModel systemSettingsModel, IRepository repository)
        {
            return repository.GetChildCollection<IPhysicalDeviceModel>(systemSettingsModel, QualifiedName.Devices);
        }

        /// <summary>
        /// This this collection observer for all physical devices changed
        /// </summary>
        private void DevicesChanged()
        {
            Log.Debug("DevicesChanged");

            // Collections are compared by membership: with A and B held and B and C now in the
            // repository, A is the old device and C the new one.
            var currentCollection = GetDeviceCollections().SelectMany(collection => collection).ToList();
            var oldCollection = allDeviceModelCollection.Except(currentCollection).ToList();
            var newCollection = currentCollection.Except(allDeviceModelCollection).ToList();

            using (var repository = repositoryFactory.CreateRepository())
            {
                // These are the commissioning states of removed devices, not new devices; they are
                // deleted and saved before the states for added devices are created.
                var newDevices = oldCollection.SelectMany(device => GetDeviceCommissioningStates(repository, device)).ToList();

                if (newDevices.Any())
                {
                    newDevices.ForEach(repository.Delete);
                }

                repository.SaveChanges();
            }

            // States for added devices are created before the devices enter the shared collection,
            // so observers of that collection see devices that already have a state.
            CreateDeviceCommissioningState(newCollection.ToArray());

            // Removal comes first so a device never appears twice in the collection during the
            // update.
            allDeviceModelCollection.Remove(oldCollection);
            allDeviceModelCollection.Add(newCollection);
        }

        /// <summary>
        /// Gets all device commission states of a device.
        /// </summary>
        /// <param name="repository">Repository.</param>
        /// <param name="device">Device.</param>
        /// <returns>Device commissioning state.</returns>
        private IEnumerable<IDeviceCommissioningState> GetDeviceCommissioningStates(IRepository repository, IPhysicalDeviceModel device)
        {
            // With no open project the parent is null; a null result then means "no states", and
            // creation is skipped for that device.
            var deviceCommissioningStates = repository.GetChildCollection<IDeviceCommissioningState>(projectProvider?.GetCurrentOpenedProject(), QualifiedName.DeviceCommissioningStates);
            return deviceCommissioningStates?.Where(state => state.DeviceId.Equals(device.Id.Id));
        }

        /// <summary>
        /// Creates new DeviceCommissioningState in the current opend project for given device.
        /// </summary>
        /// <param name="newDevices">Device to create a new DeviceCommissioningState.</param>
        private void CreateDeviceCommissioningState(IPhysicalDeviceModel[] newDevices)
        {
            if (!newDevices.Any())
            {
                return;
            }

            using (var repository = repositoryFactory.CreateRepository())
            {
                foreach (var device in newDevices)
                {
                    var deviceCommissioningStates = GetDeviceCommissioningStates(repository, device);
                    // A state is created only when the lookup succeeded and returned nothing, so a
                    // device never gets a second state and nothing is created without an open
                    // project.
                    if (deviceCommissioningStates != null && !deviceCommissioningStates.Any())
                    {
                        var commissioningState = modelCreator.Create<IDeviceCommissioningState>(repository, projectProvider.GetCurrentProjectId(), QualifiedName.DeviceCommissioningStates);
                        commissioningState.DeviceId = device.Id.Id;
                        var subDevices = GetSubDevices<ISubDeviceModel>(device);
                        // The new state records the ids of every component of every sub-device of
                        // the device; a device without sub-devices gets a state with no
                        // components.
                        subDevices?.SelectMany(s => repository.GetChildCollection<IComponentModel>(s, QualifiedName.Components)).Select(c => c.Id).ForEach(commissioningState.Add);
                    }
                }

                // One save covers all devices in the batch.
                repository.SaveChanges();
            }
        }

        private void HandleCloseProject()
        {
            Log.Debug("ClosingProjectEvent");
            // Dropping the cached filtered collections makes the next call rebuild them against
            // the reloaded device list of the next project.
            pairedDevices = null;
            newDiscoveredDeviceModelCollection = null;
            // Cleared without raising notifications, so the old project's devices do not trigger
            // any of the change handlers while it closes.
            allDeviceModelCollection.ClearWithoutEventing();
            // Releasing the handlers stops change events from the closed project's part
            // collections from reaching this provider.
            projectPartDeviceCollectionObserver.Clear();
        }
    }
}
