/*
 * GDS license query filtered by vendor, domain and feature, with an optional Raw flag.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsRequestToGetLicenses : IGdsRequest
    {
        string Vendor { get; }

        string Domain { get; }

        string Feature { get; }

        bool? Raw { get; }
    }
}
