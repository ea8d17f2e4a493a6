/*
 * Blanks the hardware ids of alarm components in a project. For each alarm settings model under
 * the project's settings, it follows the one assigned physical device and then that device's one
 * alarm sub device. It then empties the HardwareId of each component under the sub device that has
 * one and saves that component.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    public class ProjectTemplateAlarmComponentsCleaner : IProjectTemplateCleaner
    {
        public void Clean(IRepository repository, IProjectModel projectModel)
        {
            var alarmSystemSettings = repository.GetChildren<IAlarmSystemSettingsModel>(projectModel, QualifiedName.ProjectSettings);

            foreach (var alarmSystemSettingsModel in alarmSystemSettings)
            {
                // SingleOrDefault returns null when no device is assigned, which skips this
                // settings model, and throws if more than one device hangs under it.
                var assignedPhysicalDevice = repository.GetChildren<IPhysicalDeviceModel>(alarmSystemSettingsModel, QualifiedName.Devices).SingleOrDefault();

                if (assignedPhysicalDevice != null)
                {
                    var assignedSubDevice = repository.GetChildren<IAlarmSystemSubDeviceModel>(assignedPhysicalDevice, QualifiedName.SubDevices).SingleOrDefault();

                    if (assignedSubDevice != null)
                    {
                        var alarmComponents = repository.GetChildren<IAlarmComponentModel>(
                            assignedSubDevice,
                            QualifiedName.Components);

                        // Components whose id is already null or empty are skipped, so only
                        // components that actually change are written back.
                        foreach (var alarmComponent in alarmComponents.Where(alarmComponentModel => !string.IsNullOrEmpty(alarmComponentModel.HardwareId)))
                        {
                            alarmComponent.HardwareId = string.Empty;
                            repository.Update(alarmComponent);
                        }
                    }
                }
            }
        }
    }
}
