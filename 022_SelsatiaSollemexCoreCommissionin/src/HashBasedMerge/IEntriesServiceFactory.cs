/*
 * Declares building an entries service from the service, device and last commissioning entries.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal interface IEntriesServiceFactory
    {
        IEntriesService Create (IEntries fromService, IEntries fromDevice, IEntries fromLastCommissioning);
    }
}
