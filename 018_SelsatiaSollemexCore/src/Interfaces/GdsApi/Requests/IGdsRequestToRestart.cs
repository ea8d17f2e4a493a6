/*
 * GDS request to restart, with the kind of restart given by RestartType.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsRequestToRestart : IGdsRequest
    {
        GdsRestartType RestartType { get; }
    }
}
