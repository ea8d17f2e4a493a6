/*
 * GDS request that registers an application, given its application id and instance id.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsRequestToRegisterApplication : IGdsRequest
    {
        string ApplicationId { get; }

        string InstanceId { get; }
    }
}
