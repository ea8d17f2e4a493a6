/*
 * Three lookups that return string sequences, keyed by a device type, a view type or a channel
 * URN.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Tags
{
    public interface ITagFactory
    {
        IEnumerable<string> GetTagObjectsFromDeviceType(string parameter);
        IEnumerable<string> GetTagObjectsFromViewType(string parameter);
        IEnumerable<string> GetTagObjectsFromChannelUrn(string channelUrn);
    }
}
