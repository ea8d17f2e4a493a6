namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    /// <summary>
    /// Answer to a password change; success is read from the base response.
    /// </summary>
    public interface IGdsResponseForChangePassword : IGdsResponse
    {
    }
}
