namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    /// <summary>
    /// Credentials a GDS request logs in with: a password, a PIN or a token.
    /// </summary>
    public interface IGdsCredentials
    {
    }
}
