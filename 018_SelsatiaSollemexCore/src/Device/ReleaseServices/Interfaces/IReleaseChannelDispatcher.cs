/*
 * Releases one channel model, working against the given repository, and returns nothing to the
 * caller.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Device.ReleaseServices.Interfaces
{
    internal interface IReleaseChannelDispatcher
    {
        void Release(IChannelModel channel, IRepository repository);
    }
}
