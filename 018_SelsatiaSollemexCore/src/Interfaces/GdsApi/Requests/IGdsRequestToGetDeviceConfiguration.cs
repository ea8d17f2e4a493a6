/*
 * GDS request to fetch device configuration, with an Ipc flag.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsRequestToGetDeviceConfiguration : IGdsRequest
    {
        bool Ipc { get; }
    }
}
