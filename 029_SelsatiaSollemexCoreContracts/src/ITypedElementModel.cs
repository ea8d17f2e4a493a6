using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// A typed element of the building structure (location, zone, trade ...) with its icon and position.
    /// </summary>
    public interface ITypedElementModel : ITypedElementBase, IVisualizationElementHostModel, IOrderedModel, IObservableServiceObject
    {
    }
}
