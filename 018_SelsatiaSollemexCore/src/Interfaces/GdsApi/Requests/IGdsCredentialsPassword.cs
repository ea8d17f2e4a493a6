/*
 * IGdsCredentials variant that carries a user name and a password.
 */
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsCredentialsPassword : IGdsCredentials
    {
        string UserName { get; }
        string Password { get; }
    }
}
