namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    /// <summary>
    /// Answer to the registration of the application with the GDS API; success is read from the base response.
    /// </summary>
    public interface IGdsResponseForRegisterApplication : IGdsResponse
    {
    }
}
