/*
 * GDS request that reads an application value, selected by app name and request key.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsRequestToGetAppValue : IGdsRequest
    {
        GdsApiAppName AppName { get; }

        GdsApiRequestKey RequestKey { get; }
    }
}
