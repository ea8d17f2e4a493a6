using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    /// <summary>
    /// Request to make the device read its licences again.
    /// </summary>
    public interface IGdsRequestToRefreshLicenses : IGdsRequest
    {
    }
}
