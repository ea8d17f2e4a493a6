using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model
{
    /// <summary>
    /// Switch time set channel: timer configurations and the scene data points they set.
    /// </summary>
    public interface ISwitchTimeSetModel : ISwitchTimeModel
    {
        IDeferredEventingObservableCollection<ITimerConfiguration> TimerConfigurations { get; }

        IDeferredEventingObservableCollection<ISceneDataPoint> SceneDataPoints { get; }
    }
}
