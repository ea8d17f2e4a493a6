/*
 * Builds an entries service from three entry sets, passing them on in the same order and without
 * checking them for null.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal class EntriesServiceFactory : IEntriesServiceFactory
    {
        public IEntriesService Create(IEntries fromService, IEntries fromDevice, IEntries fromLastCommissioning)
        {
            return new EntriesService(fromService, fromDevice, fromLastCommissioning);
        }
    }
}
