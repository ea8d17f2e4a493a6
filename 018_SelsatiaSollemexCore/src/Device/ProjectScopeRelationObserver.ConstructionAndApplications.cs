namespace Selsatia.Sollemex.Core.Device
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Mvvm;

    /// <summary>
    /// Construction and the application half of the evaluation, which EvaluateChanges calls.
    /// </summary>
    public partial class ProjectScopeRelationObserver
    {
        /// <summary>
        /// Every observable system and application starts unused by devices and inactive in the
        /// project; the devices present now are read at once, later ones as the collection changes.
        /// </summary>
        public ProjectScopeRelationObserver(IDevicesCollectionProvider allDevicesCollectionProvider, ISystemSettingDependencyService systemSettingDependencyService)
        {
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.systemSettingDependencyService = systemSettingDependencyService;
            this.deviceList = new Dictionary<IPhysicalDeviceModel, IList<ISubDeviceModel>>();
            this.deviceSystemUsageCache = ObservableSystems.ToDictionary(system => system, system => false);
            this.projectSystemUsageBag = ObservableSystems.ToDictionary(system => system, system => false);
            this.deviceApplicationUsageCache = ObservableApplications.ToDictionary(application => application, application => false);
            this.projectApplicationUsageBag = ObservableApplications.ToDictionary(application => application, application => false);
            this.EditableSystems = new SystemTypeEnum[0];
            this.AvailableSystems = new SystemTypeEnum[0];
            this.EditableApplications = new ApplicationType[0];
            this.AvailableApplications = new ApplicationType[0];

            var devices = allDevicesCollectionProvider.GetAllPhysicalDevices();
            new CollectionObserverFactory().Observe(devices).OnChangeDo(this.RefreshDeviceList).Register(this);
            foreach (var device in devices)
            {
                this.AddDevice(device);
            }

            this.RefreshDeviceUsage();
        }

        /// <summary>
        /// An application is editable unless a device's use or an active KNX_TP restricts it; it is
        /// available when a device uses it. Notifies as the system lists do.
        /// </summary>
        private void ValidateEditableApplications()
        {
            IList<ApplicationType> editableApplications = new List<ApplicationType>();
            IList<ApplicationType> availableApplications = new List<ApplicationType>();

            foreach (ApplicationType application in ObservableApplications)
            {
                if (this.EditabilityNotRestrictedThroughDeviceUsage(application)
                    && this.ApplicationNotUnEditableBecauseOfKnx(application)
                    && this.ApplicationIsNotAlreadyAdded(editableApplications, application))
                {
                    editableApplications.Add(application);
                }

                if (this.deviceApplicationUsageCache[application])
                {
                    availableApplications.Add(application);
                }
            }

            var changed = editableApplications.Any(entry => !this.EditableApplications.Contains(entry))
                          || this.EditableApplications.Any(entry => !editableApplications.Contains(entry));
            this.EditableApplications = editableApplications;
            this.AvailableApplications = availableApplications;
            if (changed)
            {
                this.RaisePropertyChanged(() => this.EditableApplications, base.RaisePropertyChanged);
                this.RaisePropertyChanged(() => this.AvailableApplications, base.RaisePropertyChanged);
            }
        }
    }
}
