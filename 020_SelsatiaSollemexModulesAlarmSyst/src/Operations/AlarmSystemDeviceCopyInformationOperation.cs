/*
 * Copies project-level alarm settings and installer details onto an alarm sub device. CanExecute
 * filters on the alarm system type, and Execute does nothing unless both the settings model and
 * the sub device implement the alarm-specific interfaces. Execute copies the UseKnx and
 * VdsConformity flags plus the company name and telephone number. It then has the external
 * detector operation adjust usage for each security area and refreshes the channel ids of each
 * wireless keypad component. The sub device is saved last.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    public class AlarmSystemDeviceCopyInformationOperation : IAlarmSystemDeviceCopyInformationOperation
    {
        private readonly IInstallerInformationModel installerInformationModel;
        private readonly IExternalDetectorOperation externalDetectorOperation;
        private readonly ISecurityAreaService securityAreaService;
        private readonly IKeyPadChannelModelUpdateOperation keyPadChannelModelUpdateOperation;
        private readonly IAlarmComponentService componentService;

        public AlarmSystemDeviceCopyInformationOperation(IInstallerInformationModel installerInformationModel, IExternalDetectorOperation externalDetectorOperation,
            ISecurityAreaService securityAreaService, IKeyPadChannelModelUpdateOperation keyPadChannelModelUpdateOperation, IAlarmComponentService componentService)
        {
            this.installerInformationModel = installerInformationModel;
            this.externalDetectorOperation = externalDetectorOperation;
            this.securityAreaService = securityAreaService;
            this.keyPadChannelModelUpdateOperation = keyPadChannelModelUpdateOperation;
            this.componentService = componentService;
        }

        public bool CanExecute(ISubDeviceModel subDeviceModel)
        {
            // Equals on an enum compares values, so this is the same test as ==
            // SystemTypeEnum.Alarm.
            return subDeviceModel.SystemType.Equals(SystemTypeEnum.Alarm);
        }

        public void Execute(IRepository repository, ISystemSettingsModel systemSettingsModel, ISubDeviceModel subDeviceModel)
        {
            if (systemSettingsModel is IAlarmSystemSettingsModel alarmSystemSettings
                && subDeviceModel is IAlarmSystemSubDeviceModel alarmSystemSubDeviceModel)
            {
                // Every zone from the security area service is processed, not only zones tied to
                // this sub device, and each call receives the same repository and sub device.
                var areas = this.securityAreaService.GetAllZones<ISecurityAreaModel>();

                alarmSystemSubDeviceModel.UseKnx = alarmSystemSettings.UseKnx;
                alarmSystemSubDeviceModel.VdsConformity = alarmSystemSettings.VdsConformity;
                alarmSystemSubDeviceModel.CompanyName = this.installerInformationModel.CompanyName;
                alarmSystemSubDeviceModel.TelephoneNumber = this.installerInformationModel.TelephoneNumber;

                foreach (var area in areas)
                {
                    this.externalDetectorOperation.ChangeExternalDetectorUsage(repository, area, subDeviceModel);
                }

                // Keypads are found by their schema URN. The channel update reads each keypad's
                // HardwareId, so a keypad without one ends up with empty channel ids.
                var keyPadComponents = this.componentService.GetComponentsByUrn(subDeviceModel, "de.selsatia.schema.components.Alarm.Wireless.Keypad");

                foreach (var keyPad in keyPadComponents)
                {
                    this.keyPadChannelModelUpdateOperation.UpdateComponentId(repository, keyPad);
                }

                repository.Update(alarmSystemSubDeviceModel);
            }
        }
    }
}
