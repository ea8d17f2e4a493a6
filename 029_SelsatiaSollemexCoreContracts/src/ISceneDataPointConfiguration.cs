/*
 * Per-data-point scene settings with deferred change eventing: parent entity id, index, enabled
 * flag, and entry and exit values and delays. The values and delays are held as strings.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ISceneDataPointConfiguration : IDeferredPropertyEventing, INotifyChangedEventDeferred
    {
        string ParentEntityId { get; set; }
        int Index { get; set; }
        bool Enabled { get; set; }
        string Value { get; set; }
        string Delay { get; set; }
        string ExitValue { get; set; }
        string ExitDelay { get; set; }
    }
}
