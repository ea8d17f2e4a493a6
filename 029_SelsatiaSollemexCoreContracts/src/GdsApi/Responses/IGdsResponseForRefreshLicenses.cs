namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    /// <summary>
    /// Answer to a licence refresh on the device; success is read from the base response.
    /// </summary>
    public interface IGdsResponseForRefreshLicenses : IGdsResponse
    {
    }
}
