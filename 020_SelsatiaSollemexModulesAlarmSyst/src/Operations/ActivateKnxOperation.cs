using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Operations;

using Selsatia.Sollemex.Core.Contracts;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    /// <summary>
    /// The ActivateKnx operation activates the use of KNX on the 
    /// Alarm subDevice for all projectparts in a project.
    /// </summary>
    public class ActivateKnxOperation : IActivateKnxOperation
    {
        #region Private fields
        /// <summary>
        /// Only physical devices of these system types have their sub devices switched by
        /// SaveUseKnx.
        /// </summary>
        private readonly SystemTypeEnum[] validSystemTypes = { SystemTypeEnum.Alarm };
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        #endregion

        #region Constructors
        public ActivateKnxOperation(IDevicesCollectionProvider devicesCollectionProvider)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
        }
        #endregion


        #region Public methods

        /// <summary>
        /// Apply the useKnx setting to the Alarm system devices and to all projectParts in a project.
        /// </summary>
        /// <param name="repository">IRepository</param>
        /// <param name="systemSettingsModel">The ProjectModel of the current opened project or the Repository Settings Alarmsystem SubDevice</param>
        /// <param name="useKnx">true/false</param>
        public void SaveUseKnx(IRepository repository, ISystemSettingsModel systemSettingsModel, bool useKnx)
        {
            // The settings model is updated first, and then each alarm sub device under the valid
            // physical devices is updated as well.
            ActivateKnxOnProjectPart(repository, systemSettingsModel, useKnx);

            foreach (ISubDeviceModel subDeviceModel in GetSubDevices(systemSettingsModel))
            {
                ActivateKnxOnSubDevice(repository, subDeviceModel, useKnx);
            }
        }
        /// <summary>
        /// Apply the useKnx setting to the Alarm system devices.
        /// </summary>
        /// <param name="repository">IRepository</param>
        /// <param name="projectPartModel">The ProjectPartModel of the current edited ProjectPart or the Repository Settings Alarmsystem SubDevice</param>
        /// <param name="useKnx">true/false</param>
        public void SaveUseKnx(IRepository repository, ISubDeviceModel projectPartModel, bool useKnx)
        {
            ActivateKnxOnSubDevice(repository, projectPartModel, useKnx);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Does nothing unless the settings model is an alarm system settings model, so other
        /// project models pass through unchanged.
        /// </summary>
        private static void ActivateKnxOnProjectPart(IRepository repository, ISystemSettingsModel systemSettingsModel, bool useKnx)
        {
            var alarmSystemSettingsModel = systemSettingsModel as IAlarmSystemSettingsModel;
            if (alarmSystemSettingsModel != null)
            {
                alarmSystemSettingsModel.UseKnx = useKnx;
                repository.Update(alarmSystemSettingsModel);
            }
        }

        /// <summary>
        /// Sub devices that are not alarm system sub devices are skipped without error, which lets
        /// callers pass every sub device of a valid device.
        /// </summary>
        private static void ActivateKnxOnSubDevice(IRepository repository, ISubDeviceModel subDeviceModel, bool useKnx)
        {
            var alarmSystemSubModel = subDeviceModel as IAlarmSystemSubDeviceModel;
            if (alarmSystemSubModel != null)
            {
                alarmSystemSubModel.UseKnx = useKnx;
                repository.Update(alarmSystemSubModel);
            }
        }

        /// <summary>
        /// Gets all subdevices in a project
        /// </summary>
        /// <param name="systemSettingsModel">The ProjectModel of the current opened project</param>
        /// <returns>All subdevices in a project</returns>
        private IEnumerable<ISubDeviceModel> GetSubDevices(ISystemSettingsModel systemSettingsModel)
        {
            // The result is deferred, so the device provider is queried while SaveUseKnx iterates
            // over it.
            return devicesCollectionProvider.GetPhysicalDevices(systemSettingsModel)
                .Where(device => this.validSystemTypes.Contains(device.SystemType))
                .SelectMany(device => this.devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device));
        }

        #endregion
    }
}
