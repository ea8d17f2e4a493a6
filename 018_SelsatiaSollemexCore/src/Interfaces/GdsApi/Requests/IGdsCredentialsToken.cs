/*
 * IGdsCredentials variant that adds a single token string, without a user name.
 */
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsCredentialsToken : IGdsCredentials
    {
        string Token { get; }
    }
}
