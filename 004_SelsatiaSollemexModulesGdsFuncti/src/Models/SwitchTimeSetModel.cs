/*
 * A channel model combining timer configurations with scene data points. The commissioning plug-in
 * stamps URNs on these scene data points.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;

public class SwitchTimeSetModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator)
    : Core.Contracts.ChannelModel(id, channelInformation, parameterSetsCreator), ISwitchTimeSetModel
{
    public IDeferredEventingObservableCollection<ITimerConfiguration> TimerConfigurations { get; } =
        new DeferredEventingObservableCollection<ITimerConfiguration>();

    public IDeferredEventingObservableCollection<ISceneDataPoint> SceneDataPoints { get; } =
        new DeferredEventingObservableCollection<ISceneDataPoint>();

    /// <summary>
    /// Runs the same lowest-free-index search as the other channel models, but over timer
    /// configurations only; scene data points play no part. Example: indexes 1 and 3 give 2.
    /// </summary>
    public static int GetFirstFreeIndex(ISwitchTimeSetModel model)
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
