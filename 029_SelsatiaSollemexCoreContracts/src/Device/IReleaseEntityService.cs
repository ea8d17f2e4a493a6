/*
 * Releases a channel model in the context of a given repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IReleaseEntityService
    {
        void ReleaseChannel(IChannelModel channel, IRepository repository);
    }
}
