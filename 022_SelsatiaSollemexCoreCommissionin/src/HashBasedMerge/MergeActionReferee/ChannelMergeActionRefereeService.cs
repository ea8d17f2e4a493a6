/*
 * Runs the channel function referee once for every channel entity in the device repository. It
 * builds each channel's metadata on the way.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergeActionReferee
{
    internal class ChannelMergeActionRefereeService : IChannelMergeActionRefereeService
    {
        private readonly IChannelMergeActionReferee channelMergeActionReferee;
        private readonly IChannelMetadataService    channelMetaDataService;
        private readonly IDeviceRepository          deviceEntities;

        public ChannelMergeActionRefereeService(IChannelMergeActionReferee channelMergeActionReferee,
                                                IChannelMetadataService channelMetaDataService,
                                                IRuntimeScope mergeScope)
        {
            this.channelMergeActionReferee = channelMergeActionReferee;
            this.channelMetaDataService    = channelMetaDataService;
            this.deviceEntities            = mergeScope.Resolve<IDeviceRepository>();
        }

        public void Execute()
        {
            // Keeps entries whose key names the Channels type, turns each key into metadata, and
            // hands them to the referee in enumeration order. Each referee call may change the
            // shared merge action list before the next channel is judged.
            deviceEntities.GetEntities(key => QualifiedName.Channels.Equals(key.QualifiedNameEnum))
                          .Select(channelEntry => channelEntry.Key)
                          .Select(key => this.channelMetaDataService.GetChannelWhichBelongsToFunctions(key))
                          .ForEach(channel => this.channelMergeActionReferee.Execute(channel));
        }
    }
}
