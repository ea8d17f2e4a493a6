/*
 * GDS request to change a user's password, carrying the old and new passwords as SecureString
 * values.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using System.Security;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsRequestToChangePassword : IGdsRequest
    {
        string UserName { get; }

        SecureString OldPassword { get; }

        SecureString NewPassword { get; }
    }
}
