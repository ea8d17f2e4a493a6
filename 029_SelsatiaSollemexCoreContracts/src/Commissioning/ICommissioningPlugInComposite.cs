/*
 * Generates commissioning data for a device and reports progress.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    /// <summary>
    /// The base is fully qualified because this namespace declares its own IProgress.
    /// </summary>
    public interface ICommissioningPlugInComposite : Selsatia.Sollemex.Universal.Interfaces.Progress.IProgress
    {
        GenerationResult GenerateData(IPhysicalDeviceModel device, IRepository repo);
    }
}
