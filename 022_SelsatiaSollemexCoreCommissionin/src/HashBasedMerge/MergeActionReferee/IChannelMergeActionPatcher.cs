/*
 * Declares two choices for a channel: take the device's entities, or take the service's entities.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergeActionReferee
{
    public interface IChannelMergeActionPatcher
    {
        void TakeDeviceEntities(IChannelModel channel);

        void TakeServiceEntities(IChannelModel channel);
    }
}
