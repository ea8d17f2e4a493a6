/*
 * Releases a channel in a fixed order: references to its data points are first removed through a
 * lazily resolved invalidity service, then the data points are reset, and finally the channel
 * itself is cleared and reinitialized through the dispatcher.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Device.ReleaseServices.Interfaces;

namespace Selsatia.Sollemex.Core.Device.ReleaseServices
{
    internal class ReleaseEntityService : IReleaseEntityService
    {
        private readonly IReleaseChannelDispatcher channelReleaser;

        private readonly IReleaseDatapointsService datapointReleaser;

        private readonly Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService;

        public ReleaseEntityService(
            IReleaseChannelDispatcher channelReleaser,
            IReleaseDatapointsService datapointReleaser,
            Lazy<IResolveDataPointInvalidityService>resolveDataPointInvalidityService)
        {
            this.channelReleaser = channelReleaser;
            this.datapointReleaser = datapointReleaser;
            this.resolveDataPointInvalidityService = resolveDataPointInvalidityService;
        }

        public void ReleaseChannel(IChannelModel channel, IRepository repository)
        {
            // The null checks let a release go on when the service or its resolved value is null,
            // and Lazy postpones creating the service until a release happens.
            this.resolveDataPointInvalidityService?.Value?.RemoveReferences(channel, repository);
            this.datapointReleaser.Release(channel, repository);
            // The channel goes last, once its data points are already reset.
            this.channelReleaser.Release(channel, repository);
        }
    }
}
