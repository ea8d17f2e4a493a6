/*
 * GDS process view request with three optional flags: All, Cached and Ui.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsRequestToGetProcessView : IGdsRequest
    {
        bool? All { get; }

        bool? Cached { get; }

        bool? Ui { get; }
    }
}
