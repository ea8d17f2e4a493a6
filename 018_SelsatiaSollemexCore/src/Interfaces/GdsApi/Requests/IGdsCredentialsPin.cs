/*
 * IGdsCredentials variant that carries a user name and a PIN.
 */
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsCredentialsPin : IGdsCredentials
    {
        string UserName { get; }
        string Pin { get; }
    }
}
