/*
 * Records the outcome of looking for free channels for conflicting ones. Each conflict is either
 * paired with an available channel as a movable channel or placed in the unresolvable list.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    public class MovableChannel
    {
        public MovableChannel(IXmlEntry originalChannel, IXmlEntry availableChannel)
        {
            OriginalChannel  = originalChannel;
            AvailableChannel = availableChannel;
        }

        public IXmlEntry OriginalChannel  { get; }
        public IXmlEntry AvailableChannel { get; }
    }

    public class ConflictingChannelsResult
    {
        /// <summary>
        /// Both lists are created per instance and exposed get-only, so callers fill them through
        /// Add or the list itself but cannot replace them.
        /// </summary>
        public IList<MovableChannel> MovableChannels { get; } = new List<MovableChannel>();

        public IList<IXmlEntry> UnresolvableChannels { get; } = new List<IXmlEntry>();
        public void Add(IXmlEntry conflictingChannel, IXmlEntry availableChannel = null)
        {
            // A missing available channel, including the default when the argument is omitted,
            // marks the conflict as unresolvable.
            if (availableChannel == null)
                UnresolvableChannels.Add(conflictingChannel);
            else
                MovableChannels.Add(new MovableChannel(conflictingChannel, availableChannel));
        }
    }
}
