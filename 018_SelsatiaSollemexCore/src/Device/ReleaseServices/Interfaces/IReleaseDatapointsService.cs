/*
 * Uses the same Release signature as the channel dispatcher: a channel model and a repository in,
 * no return value.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Device.ReleaseServices.Interfaces
{
    internal interface IReleaseDatapointsService
    {
        void Release(IChannelModel channel, IRepository repository);
    }
}
