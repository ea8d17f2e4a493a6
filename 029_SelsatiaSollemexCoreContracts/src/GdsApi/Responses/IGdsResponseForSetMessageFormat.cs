namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    /// <summary>
    /// Answer to setting the message format of the GDS API; success is read from the base response.
    /// </summary>
    public interface IGdsResponseForSetMessageFormat : IGdsResponse
    {
    }
}
