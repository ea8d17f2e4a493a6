/*
 * Plug-in that generates commissioning data for a physical device; CanGenerateData checks a device
 * before GenerateData.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface ICommissioningPlugIn
    {
        GenerationResult GenerateData(IPhysicalDeviceModel device, IRepository repository);
        bool CanGenerateData(IPhysicalDeviceModel device);
    }
}
