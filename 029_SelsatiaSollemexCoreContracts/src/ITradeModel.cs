/*
 * Trade entity that combines the typed element, visualization host, named, ordered and observable
 * contracts with deferred eventing, and adds visibility and hierarchical display flags.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ITradeModel : ITypedElementModel, ITypedElementBase, IVisualizationElementHostModel, IEntityModel, INamedEntity, IGdsObject, IOrderedModel, IObservableServiceObject, IDeferredPropertyEventing, INotifyChangedEventDeferred
    {
        bool IsVisible { get; set; }
        bool ShowHierarchical { get; set; }
    }
}
