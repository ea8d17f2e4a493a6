using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal partial class ChannelAlreadyInUseDetector
    {
        /// <summary>
        /// The association's channel is already in use when the project holds it from before this merge and a button
        /// or a channel view of the project is associated with it.
        /// </summary>
        public bool ChannelAlreadyInUse(IAssocEntry associationEntry)
        {
            IChannelModel channel = this.GetCurrentObvobexChannelFromConfigurationService(associationEntry?.GetEnd(EntityType.Channel));
            if (channel == null || this.entityLifetimeService.EntityIsNew(channel))
            {
                return false;
            }

            bool inUse = ChannelBasedAssociations.Any(name => this.repository.GetAssociatedEntities<IServiceObject>(channel, name).Any());
            if (inUse)
            {
                Log.Debug($"Channel {channel.Id?.UriString} of association {associationEntry.Uid} is already in use.");
            }

            return inUse;
        }
    }
}
