/*
 * Restart response whose Return flag carries the boolean result.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    public interface IGdsResponseForRestart : IGdsResponse
    {
        bool Return { get; }
    }
}
