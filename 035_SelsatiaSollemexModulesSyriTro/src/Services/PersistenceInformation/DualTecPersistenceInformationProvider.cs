/*
 * Builds and keeps a set of DualTec information devices for the sub-devices of project physical
 * devices whose device package carries DualTec mappings, and answers channel, actuator and sensor
 * queries for a connectable by asking those devices in turn. The constructor takes the live
 * physical-device collection, subscribes to its changes, then seeds the set from devices already
 * present if a project is open. Added devices go through AddDevicesWithWaitingForCollection, which
 * can defer the work until the package collection reports ready. Removed devices drop the entries
 * of their sub-devices. Each batch of additions or removals shares one repository, which is
 * disposed when the batch ends.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using log4net;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;

#endregion

namespace Selsatia.Sollemex.Modules.SyriTro.Services.PersistenceInformation {
    public class DualTecPersistenceInformationProvider : IDualTecPersistenceInformationProvider, IWeakEventListenerHost {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof (DualTecPersistenceInformationProvider));

        /// <summary>
        /// Holds one entry per created information device. HashSet equality decides duplicates, and
        /// the set's enumeration order, which is unspecified, is the order in which queries probe
        /// the devices.
        /// </summary>
        private readonly HashSet<IDualTecInformationDevice> informationDevices =
            new HashSet<IDualTecInformationDevice>();

        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Builds an information device from a sub-device, its package's DualTec mappings and the
        /// channel mappings from GetChannelMappings. It may return null, in which case nothing is
        /// stored.
        /// </summary>
        private readonly Func<ISubDeviceModel, IPackageDualTecMapping[], IObservableCollection<IChannelConnectorConnectable>, IDualTecInformationDevice> informationDeviceCreator;
        /// <summary>
        /// The same live collection that is observed for changes and snapshotted by Initialize.
        /// </summary>
        private readonly IObservableCollection<IPhysicalDeviceModel> projectDevicesCollection;

        public DualTecPersistenceInformationProvider(
            IDevicesCollectionProvider devicesCollectionProvider,
            ICurrentProjectProvider currentProjectProvider, 
            IAvailableDevicePackageCollection availableDevicePackageCollection,
            IRepositoryFactory repositoryFactory,
            Func<ISubDeviceModel, IPackageDualTecMapping[], IObservableCollection<IChannelConnectorConnectable>, IDualTecInformationDevice> informationDeviceCreator) {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.currentProjectProvider = currentProjectProvider;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
            this.repositoryFactory = repositoryFactory;
            this.informationDeviceCreator = informationDeviceCreator;

            projectDevicesCollection = this.devicesCollectionProvider.GetAllPhysicalDevices();

            new CollectionObserverFactory().Observe(projectDevicesCollection)
                .OnChangeDo(UpdateDevices)
                .Register(this);

            // The observer reports only later changes, so devices already in the collection are
            // added here.
            Initialize();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        /// <summary>
        /// Returns the channel information whenever some device resolves the connectable, whether
        /// or not it has actuator or sensor mappings, and null otherwise.
        /// </summary>
        public IDualTecChannelInformation GetConnetableInformation(IChannelConnectorConnectable connectable) {
            return TryGetConnectableInformation(connectable, out var information)
                ? information.ChannelInformation
                : null;
        }

        /// <summary>
        /// Same as GetConnetableInformation, but also returns null when the resolved entry has no
        /// actuator mappings.
        /// </summary>
        public IDualTecChannelInformation GetActuatorInformation(IChannelConnectorConnectable connectable) {
            return TryGetConnectableInformation(connectable, out var information) && information.ActuatorMappings.Any()
                ? information.ChannelInformation
                : null;
        }

        /// <summary>
        /// Returns null when no device resolves the connectable, but returns the entry's mappings,
        /// possibly empty, when one does. Callers must handle both cases.
        /// </summary>
        public IEnumerable<IPackageDualTecMapping> GetActuatorMappings(IChannelConnectorConnectable connectable) {
            return TryGetConnectableInformation(connectable, out var information)
                ? information.ActuatorMappings
                : null;
        }

        public bool IsActuator(IChannelConnectorConnectable connectable) {
            return TryGetConnectableInformation(connectable, out var information) && information.ActuatorMappings.Any();
        }

        /// <summary>
        /// Returns null when nothing resolves the connectable or the entry has no sensor mappings.
        /// </summary>
        public IDualTecChannelInformation GetSensorInformation(IChannelConnectorConnectable connectable) {
            return TryGetConnectableInformation(connectable, out var information) && information.SensorMappings.Any()
                ? information.ChannelInformation
                : null;
        }

        /// <summary>
        /// Like GetActuatorMappings: null for an unknown connectable, and a possibly empty sequence
        /// for a known one.
        /// </summary>
        public IEnumerable<IPackageDualTecMapping> GetSensorMappings(IChannelConnectorConnectable connectable) {
            return TryGetConnectableInformation(connectable, out var information)
                ? information.SensorMappings
                : null;
        }

        public bool IsSensor(IChannelConnectorConnectable connectable) {
            return TryGetConnectableInformation(connectable, out var information) && information.SensorMappings.Any();
        }

        /// <summary>
        /// Replace and Move fall through without work, so replaced devices keep their old entries
        /// and their replacements get none.
        /// </summary>
        private void UpdateDevices(NotifyCollectionChangedEventArgs eventArgs) {
            switch (eventArgs.Action) {
            case NotifyCollectionChangedAction.Add:
                var addedDevices = eventArgs.NewItems?.OfType<IPhysicalDeviceModel>().ToArray();
                // Additions are dropped when no project is open. They are not queued for later.
                if (addedDevices != null && addedDevices.Any()) {
                    var currentOpenedProject = currentProjectProvider.GetCurrentOpenedProject();
                    if (currentOpenedProject != null) {
                        AddDevicesWithWaitingForCollection(currentOpenedProject, addedDevices);
                    }
                }
                break;
            case NotifyCollectionChangedAction.Remove:
            case NotifyCollectionChangedAction.Reset:
                // All removed devices in one event share a single repository, which is used to
                // look up their sub-devices.
                var removedDevices = eventArgs.OldItems?.OfType<IPhysicalDeviceModel>().ToArray();
                if (removedDevices != null && removedDevices.Any()) {
                    using (var repository = repositoryFactory.CreateRepository()) {
                        foreach (var removedDevice in removedDevices) {
                            RemoveDevice(repository, removedDevice);
                        }
                    }
                }
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            default:
                return;
            }
        }

        private void AddDevicesWithWaitingForCollection(IProjectModel project, params IPhysicalDeviceModel[] devices) {
            // While the package collection is not ready, AddDevices is deferred until Ready
            // changes. The project and device array are captured now, so the later call uses them
            // even if another project has been opened in the meantime.
            if (!availableDevicePackageCollection.Ready) {
                PropertyObserverFactory.CreateStatic(availableDevicePackageCollection, () => availableDevicePackageCollection.Ready, _ => { AddDevices(project, devices); }).Register(this);
            } else {
                // Clearing the host's listener collection discards the observers registered
                // against this object, such as Ready observers left pending by earlier calls. The
                // collection observer is then registered again so that later changes still reach
                // UpdateDevices.
                WeakEventListenerCollection.Clear();
                new CollectionObserverFactory().Observe(projectDevicesCollection)
                    .OnChangeDo(UpdateDevices)
                    .Register(this);

                AddDevices(project, devices);
            }
        }

        private void AddDevices(IProjectModel project, params IPhysicalDeviceModel[] devices) {
            using (var repository = repositoryFactory.CreateRepository()) {
                foreach (var device in devices) {
                    AddDevice(repository, project, device);
                }
            }
        }

        private void AddDevice(IRepository repository, IProjectModel project, IPhysicalDeviceModel physicalDevice) {
            // A device whose package is unknown, or whose package has no DualTec mappings,
            // produces no entries.
            var package = availableDevicePackageCollection[physicalDevice.PackageId];

            if (package != null) {
                var dualTecMappings = package.DualTecMappings?.OfType<IPackageDualTecMapping>().ToArray();
                if (dualTecMappings != null && dualTecMappings.Any()) {
                    var subDevices = devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(physicalDevice, repository);
                    if (subDevices != null) {
                        foreach (var subDevice in subDevices) {
                            // Every sub-device receives the full mapping array of its package. For
                            // example, a package with three mappings and two sub-devices yields
                            // two entries, each built with all three mappings.
                            AddSubDevice(repository, project, subDevice, dualTecMappings);
                        }
                    }
                }
            }
        }

        private void AddSubDevice(IRepository repository, IProjectModel project, ISubDeviceModel subDevice, params IPackageDualTecMapping[] mappings) {      
            var channelMappings = GetChannelMappings(repository, project, subDevice);

            var informationDevice = informationDeviceCreator(subDevice, mappings, channelMappings);

            if (informationDevice != null) {
                // HashSet.Add returns false for an equal entry and keeps the existing one, so a
                // duplicate is only logged.
                if (!informationDevices.Add(informationDevice)) {
                    Log.Debug($"\"{informationDevice.SubDeviceModel?.LogicalName}\" is already listed.");
                }
            }
        }

        private void RemoveDevice(IRepository repository, IPhysicalDeviceModel device) {
            // Sub-devices are looked up again through the repository. An entry is removed only if
            // its SubDeviceModel equals one of them.
            var subDevices = devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device, repository)?.ToArray();
            if (subDevices != null) {
                foreach (var subDevice in subDevices) {
                    RemoveSubDevice(subDevice);
                }
            }
        }

        private void RemoveSubDevice(ISubDeviceModel subDevice) {

            // Linear search by SubDeviceModel. Only the first matching entry is removed.
            var possibleDevice =
                informationDevices.FirstOrDefault(infoDevice => infoDevice.SubDeviceModel.Equals(subDevice));

            if (possibleDevice != null) {
                informationDevices.Remove(possibleDevice);
            }
        }

        private IObservableCollection<IChannelMappingModel> GetChannelMappings(IRepository repository, IProjectModel project, ISubDeviceModel subDevice) {
            // Only a feature-master sub-device gets the project's channel mapping collection.
            // Other sub-devices, and a feature master whose collection is missing, get a new empty
            // collection, so the creator never receives null from here.
            if (subDevice.IsFeatureMaster) {
                var channelMappings = repository.GetChildCollection<IChannelMappingModel>(project, QualifiedName.ChannelMappings);
                if (channelMappings != null) {
                    return channelMappings;
                }
            }

            return new SelsatiaObservableCollection<IChannelMappingModel>();
        }

        private bool TryGetConnectableInformation(IChannelConnectorConnectable connectable,
            out IDualTecInformationConnectable information) {
            // Devices are asked one by one, and the first that resolves the connectable wins. With
            // an empty set, every query reports not found.
            foreach (var informationDevice in informationDevices) {
                if (informationDevice.TryGetConnectableInformation(connectable, out information)) {
                    return true;
                }
            }

            information = null;
            return false;
        }

        private void Initialize() {
            // Works on a snapshot of the collection. Without an open project nothing is added, and
            // devices then arrive only through later Add events. Unlike the Add event path, this
            // calls AddDevices directly, so packages are looked up at once, without checking
            // Ready.
            var devices = projectDevicesCollection.ToArray();
            if (devices != null && devices.Any()) {
                var currentOpenedProject = currentProjectProvider.GetCurrentOpenedProject();
                if (currentOpenedProject != null) {
                    AddDevices(currentOpenedProject, devices);
                }
            }
        }
    }
}
