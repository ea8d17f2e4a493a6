/*
 * Decides whether device certificates count as available by scanning every physical device, then
 * each of its sub-devices and their components, inside one repository. It returns true as soon as
 * a device has credentials content or a component has a non-empty certificate parameter in the
 * DTController set. If nothing is found, the result depends on whether any component carries that
 * parameter at all.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    /// <summary>
    /// Provides information about missing device certificates.
    /// </summary>
    internal class MissingCertificateProvider : IMissingCertificateProvider
    {
        private const string DTController = "DTController";
        private const string DeviceCertificate = "component.DeviceCertificate";

        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IComponentService componentService;

        public MissingCertificateProvider(IRepositoryFactory repositoryFactory, IDevicesCollectionProvider devicesCollectionProvider, IComponentService componentService)
        {
            this.repositoryFactory = repositoryFactory;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.componentService = componentService;
        }

        public bool HasAtLeastOneCertificate()
        {
            var idtControllerFound = false;
            // The using block disposes the repository on the early returns as well.
            using (var repository = repositoryFactory.CreateRepository())
            {
                var physicalDevices = devicesCollectionProvider.GetAllPhysicalDevices();
                foreach (var physicalDevice in physicalDevices)
                {
                    if (!string.IsNullOrEmpty(physicalDevice.DeviceCredentialsContent))
                    {
                        return true;
                    }

                    var subDevices = devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(physicalDevice, repository);
                    foreach (var subDevice in subDevices)
                    {
                        var components = componentService.GetComponents(subDevice, repository);
                        foreach (var component in components)
                        {
                            // The null-conditional lookups let a component without a parameter
                            // set, or without the DTController entry, count as having no
                            // certificate parameter.
                            var certificateParameter = component.ParameterSetsModel?[DTController]?[DeviceCertificate];
                            if (certificateParameter != null)
                            {
                                if (!string.IsNullOrEmpty(certificateParameter.ValueString))
                                {
                                    return true;
                                }

                                // The parameter exists but is empty, so a certificate-capable
                                // component has been seen.
                                idtControllerFound = true;
                            }
                        }
                    }
                }
            }

            // Example: if a component's certificate parameter is empty, the result is false. If
            // the scan finds no such parameter, including when there are no devices at all, the
            // result is true.
            return !idtControllerFound;
        }
    }
}
