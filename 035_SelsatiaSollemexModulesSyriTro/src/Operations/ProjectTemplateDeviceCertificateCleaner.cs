/*
 * Clears stored device certificates in a project by walking from the project settings to their
 * physical devices, then to sub-devices and components. For each component whose parameter sets
 * contain the DTController set, it empties that set's DeviceCertificate parameter and updates the
 * component. Components lacking either the set or the parameter are skipped without an update.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Operations
{
    internal class ProjectTemplateDeviceCertificateCleaner : IProjectTemplateCleaner
    {
        private const string DualTecParameterSet = "DTController";
        private const string DualTecDeviceCertificate = "DeviceCertificate";
        
        public void Clean(IRepository repository, IProjectModel projectModel)
        {
            var physicalDevices = repository
                .GetChildren<ISystemSettingsModel>(projectModel, QualifiedName.ProjectSettings)
                .SelectMany(projectPart => repository.GetChildren<IPhysicalDeviceModel>(projectPart, QualifiedName.Devices));

            foreach (var component in physicalDevices
                .SelectMany(device => repository.GetChildren<ISubDeviceModel>(device, QualifiedName.SubDevices))
                .SelectMany(subDevice => repository.GetChildren<IComponentModel>(subDevice, QualifiedName.Components)))
            {
                // A null ParameterSetsModel counts as not containing the set, so the indexer below
                // runs only once the key is known to exist.
                if (!(component.ParameterSetsModel?.ContainsKey(DualTecParameterSet) ?? false)) continue;
                var dualTecParameterSet = component.ParameterSetsModel[DualTecParameterSet];
                // Only the first parameter whose key equals DeviceCertificate is cleared; a null
                // set also leads to a skip.
                var deviceCertificateParamModel = dualTecParameterSet?.FirstOrDefault(paramModel => paramModel.Key.Equals(DualTecDeviceCertificate));
                if (deviceCertificateParamModel == null) continue;
                deviceCertificateParamModel.SetValue(string.Empty);
                // The component, not the parameter model, is passed to Update, once for each
                // cleared certificate.
                repository.Update(component);
            }
        }
    }
}
