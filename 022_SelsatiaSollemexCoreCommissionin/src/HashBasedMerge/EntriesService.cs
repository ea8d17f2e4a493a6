/*
 * Holds the three entry sets a merge works with (from the service, from the device and from the
 * last commissioning), fixed at construction and read-only afterwards.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal class EntriesService : IEntriesService
    {
        public EntriesService(IEntries fromService, IEntries fromDevice, IEntries lastCommissioning)
        {
            FromService = fromService;
            FromDevice = fromDevice;
            LastCommissioning = lastCommissioning;
        }

        public IEntries FromService { get; }
        public IEntries FromDevice { get; }
        public IEntries LastCommissioning { get; }
    }
}
