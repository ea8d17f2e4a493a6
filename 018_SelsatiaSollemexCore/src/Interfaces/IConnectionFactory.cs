/*
 * Creates a Gds API synchronizer connection for one device id.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi;

namespace Selsatia.Sollemex.Core.Interfaces
{
    public interface IConnectionFactory
    {
        IGdsApiSynchronizer CreateConnection(string deviceId);
    }
}
