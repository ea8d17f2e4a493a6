/*
 * Gets the channels of a physical device; urns is a params array, so it may be empty.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IDcsChannelProvider
    {
        IEnumerable<IChannelModel> GetChannels(IPhysicalDeviceModel deviceModel, params string[] urns);
    }
}
