/*
 * Blanks the DeviceId and MacAddress of every device under each system-settings part of the given
 * project, then writes each changed device back to the repository.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Device
{
    public class ProjectTemplateDeviceCleaner : IProjectTemplateCleaner
    {
        public void Clean(ConfigurationServiceClient.Contracts.IRepository repository, IProjectModel projectModel)
        {
            foreach (var systemSetting in repository.GetChildren<ISystemSettingsModel>(projectModel, QualifiedName.ProjectParts))
            {
                foreach (var physicalDevice in repository.GetChildren<Contracts.Device.IPhysicalDeviceModel>(systemSetting, QualifiedName.Devices)
                    .Where(physicalDeviceModel => !string.IsNullOrEmpty(physicalDeviceModel.DeviceId)))
                {
                    physicalDevice.DeviceId = string.Empty;
                    physicalDevice.MacAddress = string.Empty;

                    repository.Update(physicalDevice);
                }
            }
        }
    }
}
