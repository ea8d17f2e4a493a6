/*
 * Creates a step that yields the device project Stream, depending on a getNew flag.
 */
using System.IO;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IDeviceProjectFetcherStepFactory
    {
        IStep<Stream> Create(bool getNew);
    }
}
