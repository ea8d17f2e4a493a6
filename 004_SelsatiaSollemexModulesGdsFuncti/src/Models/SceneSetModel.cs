/*
 * A channel model holding a scene set's scene settings and scene data points, each in a
 * deferred-eventing collection created with the instance.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;

public class SceneSetModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator)
    : Core.Contracts.ChannelModel(id, channelInformation, parameterSetsCreator), ISceneSetModel
{
    public IDeferredEventingObservableCollection<ISceneSetting> SceneConfigurations { get; } =
        new DeferredEventingObservableCollection<ISceneSetting>();

    public IDeferredEventingObservableCollection<ISceneDataPoint> SceneDataPoints { get; } =
        new DeferredEventingObservableCollection<ISceneDataPoint>();

    /// <summary>
    /// Returns the smallest index from 1 upward that no scene setting uses, rescanning the
    /// collection for each candidate. Example: indexes 1, 2 and 4 give 3; an empty collection gives
    /// 1.
    /// </summary>
    public static int GetFirstFreeIndex(ISceneSetModel model)
    {
        var index = 1;
        while (true)
        {
            if (model.SceneConfigurations.All(tc => tc.Index != index))
                return index;

            ++index;
        }
    }
}
