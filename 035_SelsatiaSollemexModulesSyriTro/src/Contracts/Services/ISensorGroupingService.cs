using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Contract of SensorGroupingService.
    /// </summary>
    public interface ISensorGroupingService
    {
        bool TryGetGroupingChannel(IChannelModel sensorChannel, out IChannelModel? groupingChannel, out ISlotChannelModel? slotChannel, IRepository? repository = null);
        void DeactivateGroupingChannels(IChannelviewModel? channelview, IRepository repository);
    }
}
