/*
 * Chooses per device how an MCU configuration is turned into XML: the local-file service is used
 * when it reports it can serialize the device, and the default service is used otherwise.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Service
{
    using System.Xml.Linq;

    using Selsatia.Sollemex.Core.Contracts.Device;

    public class McuConfigurationProxyService : IMcuConfigurationService
    {
        private readonly LocalFileMcuConfigurationService localFileMcuConfigurationService;
        private readonly McuConfigurationService defaultService;

        public McuConfigurationProxyService(
            LocalFileMcuConfigurationService localFileMcuConfigurationService,
            McuConfigurationService defaultService
        )
        {
            this.localFileMcuConfigurationService = localFileMcuConfigurationService;
            this.defaultService = defaultService;
        }

        public XDocument Serialize(IPhysicalDeviceModel device)
        {
            // CanSerialize is asked first on every call, so the local-file result wins for any
            // device it accepts, and the default service handles only the rest.
            return this.localFileMcuConfigurationService.CanSerialize(device)
                ? this.localFileMcuConfigurationService.Serialize(device)
                : this.defaultService.Serialize(device);
        }
    }
}
