/*
 * A channel model holding a switch time's timer configurations in a deferred-eventing collection
 * created with the instance.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;

public class SwitchTimeModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator)
    : Core.Contracts.ChannelModel(id, channelInformation, parameterSetsCreator), ISwitchTimeModel
{
    public IDeferredEventingObservableCollection<ITimerConfiguration> TimerConfigurations { get; } =
        new DeferredEventingObservableCollection<ITimerConfiguration>();

    /// <summary>
    /// Finds the lowest unused timer index, starting at 1. If indexes 2 and 3 are in use it returns
    /// 1; if 1 and 2 are in use it returns 3. The loop ends because a finite collection can only
    /// take finitely many indexes.
    /// </summary>
    public static int GetFirstFreeIndex(ISwitchTimeModel model)
    {
        var index = 1;
        while (true)
        {
            if (model.TimerConfigurations.All(tc => tc.Index != index))
                return index;

            ++index;
        }
    }
}
