/*
 * Declares a lookup of a channel's metadata by the channel's key.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal interface IChannelMetadataService
    {
        IChannelMetaData GetChannelWhichBelongsToFunctions(IKey channelKey);
    }
}
