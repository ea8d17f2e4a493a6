/*
 * Blanks the HardwareId of the alarm sub device reached through each alarm settings model of the
 * project and saves it. The walk goes from settings to assigned physical device to sub device, as
 * in the component cleaner, and a missing device or sub device simply skips that settings model.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    public class ProjectTemplateAlarmSubDeviceCleaner : IProjectTemplateCleaner
    {
        public void Clean(IRepository repository, IProjectModel projectModel)
        {
            var alarmSystemSettings = repository.GetChildren<IAlarmSystemSettingsModel>(projectModel, QualifiedName.ProjectSettings);

            foreach (var alarmSystemSettingsModel in alarmSystemSettings)
            {
                var assignedPhysicalDevice = repository.GetChildren<IPhysicalDeviceModel>(alarmSystemSettingsModel, QualifiedName.Devices).SingleOrDefault();

                if (assignedPhysicalDevice != null)
                {
                    // SingleOrDefault gives null when there is no sub device, which is skipped,
                    // and throws if the collection holds more than one.
                    var assignedSubDevice = repository.GetChildCollection<IAlarmSystemSubDeviceModel>(assignedPhysicalDevice, QualifiedName.SubDevices).SingleOrDefault();

                    if (assignedSubDevice != null)
                    {
                        assignedSubDevice.HardwareId = string.Empty;
                        repository.Update(assignedSubDevice);
                    }
                }
            }
        }
    }
}
