using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model
{
    /// <summary>
    /// Switch time channel: timer configurations that switch its output data points.
    /// </summary>
    public interface ISwitchTimeModel : IChannelModel
    {
        IDeferredEventingObservableCollection<ITimerConfiguration> TimerConfigurations { get; }
    }
}
