/*
 * Holds one shared channel-name constant.
 */
namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    public class InternalChannelProviderConstants
    {
        public const string ChannelName = "VAR-Channel";
    }
}
