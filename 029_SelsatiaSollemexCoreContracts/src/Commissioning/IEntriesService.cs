/*
 * Provides the three entry sets compared during commissioning: service, device and last
 * commissioning.
 */
namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    internal interface IEntriesService
    {
        IEntries FromService { get; }

        IEntries FromDevice { get; }

        IEntries LastCommissioning { get; }
    }
}
