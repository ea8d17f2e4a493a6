/*
 * Declares a decision step on one channel's metadata that returns nothing.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergeActionReferee
{
    internal interface IChannelMergeActionReferee
    {
        void Execute(IChannelMetaData channelMetaData);
    }
}
