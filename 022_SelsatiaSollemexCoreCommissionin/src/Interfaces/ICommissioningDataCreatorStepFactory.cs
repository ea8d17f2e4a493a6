/*
 * Wraps a step that produces a GenerationResult into a step that yields a Stream. The device
 * argument is optional and defaults to null.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using System.IO;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ICommissioningDataCreatorStepFactory
    {
        IStep<Stream> Create(IStep<GenerationResult> generateData, IPhysicalDeviceModel device = null);
    }
}
