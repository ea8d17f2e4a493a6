using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Groups sensor channels for their visualization.
    /// </summary>
    public interface ISensorGroupingService
    {
        bool TryGetGroupingChannel(IChannelModel sensorChannel, out IChannelModel? groupingChannel, out ISlotChannelModel? slotChannel, IRepository? repository = null);
        void DeactivateGroupingChannels(IChannelviewModel? channelview, IRepository repository);
    }
}
