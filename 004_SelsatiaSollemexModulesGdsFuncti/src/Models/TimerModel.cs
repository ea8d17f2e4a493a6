/*
 * A channel model holding a single timer configuration instead of a collection.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;

public class TimerModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator)
    : Core.Contracts.ChannelModel(id, channelInformation, parameterSetsCreator), ITimerModel
{
    /// <summary>
    /// Starts at index 1 and disabled, whereas TimerConfiguration.GetDefault enables it. The public
    /// setter lets callers replace the whole configuration.
    /// </summary>
    public Contracts.Model.ITimerConfiguration TimerConfiguration { get; set; } = new TimerConfiguration()
    {
        Index = 1,
        Enabled = false   
    };
}
