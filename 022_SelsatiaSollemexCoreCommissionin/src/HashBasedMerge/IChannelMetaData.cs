/*
 * Describes one channel together with its associated function as seen from the device and from the
 * service, and whether the channel has a channel-based function.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal interface IChannelMetaData
    {
        IChannelModel Channel { get; }

        IChannelviewModel AssociatedFunctionFromDevice { get; }

        IChannelviewModel AssociatedFunctionFromService { get; }

        bool ChannelWithChannelBasedFunction { get; }
    }
}
