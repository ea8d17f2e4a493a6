/*
 * Maps each input or output channel of a hardware id to a generated component id string.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.Collections.Generic;
    using Core.Contracts;

    public interface IChannelComponentIdGenerator
    {
        IDictionary<IChannelModel, string> CreateInputIds(string hardwareId, List<IChannelModel> channels);

        IDictionary<IChannelModel, string> CreateOutputIds(string hardwareId, List<IChannelModel> channels);
    }
}
