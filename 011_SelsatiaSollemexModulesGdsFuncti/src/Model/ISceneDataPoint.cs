using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model
{
    /// <summary>
    /// Data point of a scene or switch time set, with one configuration per scene or timer setting.
    /// </summary>
    public interface ISceneDataPoint : IDataPointReferenceWithValue
    {
        IDeferredEventingObservableCollection<ISceneDataPointConfiguration> SceneDataPointConfigurations { get; }
    }
}
