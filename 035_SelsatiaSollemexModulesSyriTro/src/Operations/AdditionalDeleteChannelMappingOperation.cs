using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Operations
{
    /// <summary>
    /// Operation that should delete all channel mapping definitions related to a subdevice.
    /// </summary>
    /// <seealso cref="IAdditionalDeleteDevicesOperation" />
    public class AdditionalDeleteChannelMappingOperation : IAdditionalDeleteDevicesOperation
    {
        /// <summary>
        /// Kept as fields for the delete operation; the constructor only stores them.
        /// </summary>
        private readonly IDevicesCollectionProvider deviceCollectionProvider;
        private readonly IChannelService channelService;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdditionalDeleteChannelMappingOperation"/> class.
        /// </summary>
        /// <param name="deviceCollectionProvider">The <see cref="IDevicesCollectionProvider"/> used to find out the subdevices inside </param>
        /// <param name="channelService">THe <see cref="IChannelService"/> used to delete the data.</param>
        public AdditionalDeleteChannelMappingOperation(IDevicesCollectionProvider deviceCollectionProvider, IChannelService channelService)
        {
            // Neither argument is checked for null here.
            this.deviceCollectionProvider = deviceCollectionProvider;
            this.channelService = channelService;
        }

        /// <summary>
        /// Deletes the channel mappings associated with the channels of the devices' sub devices.
        /// </summary>
        public void Execute(IRepository repository, params IPhysicalDeviceModel[] devices)
        {
            var channels = devices.SelectMany(device => deviceCollectionProvider.GetSubDevices<ISubDeviceModel>(device, repository)).SelectMany(subDevice => channelService.GetChannels(subDevice));
            foreach (var channelMapping in channels.SelectMany(channel => repository.GetAssociatedEntities<IChannelMappingModel>(channel, QualifiedName.ChannelMapping2ChannelAssociation) ?? Enumerable.Empty<IChannelMappingModel>()).Distinct().ToArray())
            {
                repository.Delete(channelMapping);
            }
        }
    }
}
