using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Enables cyclic temperature sending on a device's sub-device while consumers are linked to
    /// its temperature channel, and restores the default once none remain.
    /// </summary>
    public interface ISyriTroDeviceConnectionParameterService
    {
        void SetParameter(IPhysicalDeviceModel physicalDeviceModel, IRepository repository);
    }
}
