using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model
{
    /// <summary>
    /// Scene set channel: scene settings and the scene data points they set.
    /// </summary>
    public interface ISceneSetModel : IChannelModel
    {
        IDeferredEventingObservableCollection<ISceneSetting> SceneConfigurations { get; }

        IDeferredEventingObservableCollection<ISceneDataPoint> SceneDataPoints { get; }
    }
}
