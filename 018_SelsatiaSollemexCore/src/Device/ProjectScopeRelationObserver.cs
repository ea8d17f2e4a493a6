/*
 * Tracks which of four systems and four applications are in use by devices and by the project, and
 * derives which systems are editable or available. Device usage arrives as collection-change
 * arguments through RefreshDeviceList into deviceList, and RefreshDeviceUsage then rebuilds the
 * device caches. Project usage arrives from each observed system setting's IsActive into
 * projectSystemUsageBag via UpdateSystemScope. Both paths end in EvaluateChanges, which reads the
 * caches by indexer and so needs an entry for every observable key. EditableSystems and
 * AvailableSystems are replaced on every evaluation but announced only when the editable set
 * actually changes.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;

    public partial class ProjectScopeRelationObserver : NotifyBindableBase, IProjectScopeRelationObserver
    {
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;

        private readonly ISystemSettingDependencyService systemSettingDependencyService;

        /// <summary>
        /// Contains all devices within the given project
        /// </summary>
        private readonly IDictionary<IPhysicalDeviceModel, IList<ISubDeviceModel>> deviceList;

        /// <summary>
        /// True for each observable system that some listed device or sub-device reports;
        /// RefreshDeviceSystemUsageCache rewrites the entries for all four.
        /// </summary>
        private readonly IDictionary<SystemTypeEnum, bool> deviceSystemUsageCache;

        /// <summary>
        /// Same as the system cache, but for applications, and taken from sub-devices only.
        /// </summary>
        private readonly IDictionary<ApplicationType, bool> deviceApplicationUsageCache;

        /// <summary>
        /// IsActive of each observed system setting, keyed by system; an entry exists only once
        /// ObserveSystemScope has seen that system.
        /// </summary>
        private readonly IDictionary<SystemTypeEnum, bool> projectSystemUsageBag;

        private readonly IDictionary<ApplicationType, bool> projectApplicationUsageBag;

        private static readonly SystemTypeEnum[] ObservableSystems =
        {
            SystemTypeEnum.LxControl,
            SystemTypeEnum.LxMotion,
            SystemTypeEnum.Knx,
            SystemTypeEnum.TempTaster
        };

        private static readonly ApplicationType[] ObservableApplications =
        {
            ApplicationType.Timer,
            ApplicationType.Scenes,
            ApplicationType.TimeProgram,
            ApplicationType.TrueState
        };

        /// <summary>
        /// Must be non-null before the first evaluation, since ValidateEditableSystems compares the
        /// new list against it.
        /// </summary>
        public IEnumerable<SystemTypeEnum> EditableSystems { get; private set; }

        public IEnumerable<ApplicationType> EditableApplications { get; private set; }

        public IEnumerable<SystemTypeEnum> AvailableSystems { get; private set; }

        public IEnumerable<ApplicationType> AvailableApplications { get; private set; }

        public void ObserveProjectScope(IProjectScopeItemViewModel instance)
        {
            // Only system-setting view models are observed; other scope items are ignored.
            if (instance is IProjectScopeSystemSettingViewModel)
            {
                this.ObserveSystemScope((IProjectScopeSystemSettingViewModel)instance);
            }
        }

        private void EvaluateChanges()
        {
            this.ValidateEditableSystems();
            this.ValidateEditableApplications();
        }

        private void ValidateEditableSystems()
        {
            IList<SystemTypeEnum> editableSystems = new List<SystemTypeEnum>();
            IList<SystemTypeEnum> availableSystems = new List<SystemTypeEnum>();

            foreach (SystemTypeEnum system in ObservableSystems)
            {
                // A system that no device uses is editable; a system that some device uses goes to
                // the available list instead.
                if (false == this.deviceSystemUsageCache[system])
                {
                    editableSystems.Add(system);
                }
                else
                {
                    availableSystems.Add(system);
                }
            }

            // Checking containment both ways compares the lists as sets, so order and duplicates
            // are ignored; for example, old [Knx, LxMotion] and new [LxMotion, Knx] raise nothing.
            if (editableSystems.Any(entry => !this.EditableSystems.Contains(entry))
                || this.EditableSystems.Any(entry => !editableSystems.Contains(entry)))
            {
                this.EditableSystems = editableSystems;
                this.AvailableSystems = availableSystems;
                this.RaisePropertyChanged(()=>this.EditableSystems, base.RaisePropertyChanged);
                this.RaisePropertyChanged(()=>this.AvailableSystems, base.RaisePropertyChanged);
            }
            else
            {
                // The lists are still replaced, so they take the current order, but without
                // notification.
                this.EditableSystems = editableSystems;
                this.AvailableSystems = availableSystems;
            }
        }

        private bool EditabilityNotRestrictedThroughDeviceUsage(ApplicationType applicationType)
        {
            // True unless some device uses the application while the project flag for it is also
            // true.
            return this.ApplicationNotUsedByDevice(applicationType) || this.ApplicationUsedByDeviceButNotInProject(applicationType);
        }

        private bool ApplicationNotUsedByDevice(ApplicationType applicationType)
        {
            return false == this.deviceApplicationUsageCache[applicationType];
        }

        private bool ApplicationUsedByDeviceButNotInProject(ApplicationType applicationType)
        {
            // Short-circuiting means the project bag is read only when the device cache is true,
            // so the bag needs an entry only for applications that devices use.
            return this.deviceApplicationUsageCache[applicationType] && false == this.projectApplicationUsageBag[applicationType];
        }

        /// <summary>
        /// TimeProgram and Scenes become non-editable while Knx is active in the project. Other
        /// applications are unaffected.
        /// </summary>
        private bool ApplicationNotUnEditableBecauseOfKnx(ApplicationType applicationType)
        {
            return this.ApplicationIsNotTimerOrScenes(applicationType) || this.KnxIsNotActive();
        }

        private bool ApplicationIsNotTimerOrScenes(ApplicationType applicationType)
        {
            // Timer is not one of the two compared values, so this returns true for Timer.
            return (false == applicationType.Equals(ApplicationType.TimeProgram)) && (false == applicationType.Equals(ApplicationType.Scenes));
        }

        private bool KnxIsNotActive()
        {
            // Requires that ObserveSystemScope has already recorded a Knx setting, because the
            // entry is read by indexer.
            return false == this.projectSystemUsageBag[SystemTypeEnum.Knx];
        }

        private bool ApplicationIsNotAlreadyAdded(IList<ApplicationType> editableApplications, ApplicationType applicationType)
        {
            return !editableApplications.Contains(applicationType);
        }

        private void ObserveSystemScope(IProjectScopeSystemSettingViewModel instance)
        {
            if (ObservableSystems.Contains(instance.SystemType))
            {
                // Ties UpdateSystemScope to changes of IsActive on this instance.
                var observer = PropertyObserverFactory.CreateStatic(instance, "IsActive", this.UpdateSystemScope, false);
                observer.Register(this);
                // Records the current value at once so the bag has an entry before any change is
                // observed.
                this.UpdateSystemScope(instance);
            }
        }

        private void UpdateSystemScope(IProjectScopeSystemSettingViewModel instance)
        {
            this.projectSystemUsageBag[instance.SystemType] = instance.IsActive;
            this.EvaluateChanges();
        }

        private void AddDevice(IPhysicalDeviceModel device)
        {
            // Duplicate adds are ignored. Sub-devices are copied into a list when the device is
            // added, so later sub-device changes show only after the device is removed and added
            // again.
            if (!this.deviceList.ContainsKey(device))
            {
                this.deviceList.Add(
                    device,
                    this.allDevicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device).ToList());
            }
        }

        private void RemoveDevice(IPhysicalDeviceModel device)
        {
            if (this.deviceList.ContainsKey(device))
            {
                this.deviceList.Remove(device);
            }
        }

        private void RefreshDeviceList(NotifyCollectionChangedEventArgs collectionChangedEventArgs)
        {
            if (collectionChangedEventArgs.Action == NotifyCollectionChangedAction.Reset)
            {
                // A Reset carries no item lists, so every tracked device is dropped.
                this.deviceList.Clear();
            }
            else
            {
                // Removals run before additions, so a device present in both lists, as in a
                // replace, is re-added with a fresh sub-device list. OfType skips nulls and items
                // of other types.
                collectionChangedEventArgs.OldItems?.OfType<IPhysicalDeviceModel>().Foreach(this.RemoveDevice);        
                collectionChangedEventArgs.NewItems?.OfType<IPhysicalDeviceModel>().Foreach(this.AddDevice);
            }

            // Usage is rebuilt even when nothing changed, for example after a duplicate add.
            this.RefreshDeviceUsage();
        }

        private void RefreshDeviceUsage()
        {
            // The caches are rebuilt first because EvaluateChanges reads them.
            this.RefreshDeviceSystemUsageCache();
            this.RefreshDeviceApplicationUsageCache();

            this.EvaluateChanges();
        }

        private void RefreshDeviceSystemUsageCache()
        {
            // Example: an LxControl device with a Knx sub-device sets LxControl and Knx to true,
            // and LxMotion and TempTaster to false.
            SystemTypeEnum[] currentSystems = this.deviceList.SelectMany(this.ReceiveSystemTypes)
                                                        .Distinct()
                                                        .ToArray();

            foreach (SystemTypeEnum currentSystem in ObservableSystems)
            {
                // Every observable system is written, so the indexer reads in the evaluation
                // methods find an entry for each of them.
                this.deviceSystemUsageCache[currentSystem] = currentSystems.Contains(currentSystem);
            }
        }

        private IEnumerable<SystemTypeEnum> ReceiveSystemTypes(KeyValuePair<IPhysicalDeviceModel, IList<ISubDeviceModel>> deviceAndSubDevices)
        {
            // The physical device's own system counts, not only the systems of its sub-devices.
            yield return deviceAndSubDevices.Key.SystemType;

            foreach (var subDevice in deviceAndSubDevices.Value)
            {
                yield return subDevice.SystemType;
            }
        }

        private void RefreshDeviceApplicationUsageCache()
        {
            ApplicationType[] currentApplications = this.deviceList.SelectMany(this.ReceiveApplicationTypes)
                                                                   .Distinct()
                                                                   .ToArray();

            foreach (ApplicationType currentApplication in ObservableApplications)
            {
                this.deviceApplicationUsageCache[currentApplication] = currentApplications.Contains(currentApplication);
            }
        }

        private IEnumerable<ApplicationType> ReceiveApplicationTypes(KeyValuePair<IPhysicalDeviceModel, IList<ISubDeviceModel>> deviceAndSubDevices)
        {
            // The physical device contributes no applications; only its sub-devices do.
            foreach (var subDevice in deviceAndSubDevices.Value)
            {
                foreach (var application in subDevice.ApplicationTypes)
                {
                    yield return application;
                }
            }
        }
    }
}
