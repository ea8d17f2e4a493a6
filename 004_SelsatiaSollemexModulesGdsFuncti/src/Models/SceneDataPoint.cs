/*
 * Scene data point that extends DataPointReferenceWithValue with a list of per-scene
 * configurations.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    public class SceneDataPoint : DataPointReferenceWithValue, ISceneDataPoint
    {
        public SceneDataPoint()
        {
            // Urn starts as an empty string instead of null. The collection is created once here
            // and has no setter, so it is never replaced.
            Urn = string.Empty;
            SceneDataPointConfigurations = new DeferredEventingObservableCollection<ISceneDataPointConfiguration>();
        }

        public IDeferredEventingObservableCollection<ISceneDataPointConfiguration> SceneDataPointConfigurations { get; }
    }
}
