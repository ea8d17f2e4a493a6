using System.ComponentModel;

using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Core.Commissioning
{
    /// <summary>
    /// Generates data for one device and reports progress and property changes while doing so.
    /// </summary>
    public interface ICommissioningPlugInComposite:IProgress, INotifyPropertyChanged
    {
        /// <summary>
        /// Performs the generation related to a <see cref="PhysicalDeviceModel"/>.
        /// </summary>
        /// <returns>GenerationResult</returns>
        GenerationResult GenerateData(IPhysicalDeviceModel device);
    }
}
