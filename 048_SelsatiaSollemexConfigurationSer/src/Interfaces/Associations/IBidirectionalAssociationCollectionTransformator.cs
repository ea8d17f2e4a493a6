using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations
{
    /// <summary>
    /// Encapsulates the creation of a collection of IServiceObjects
    /// representing a bidirectional association. The target of the
    /// association is determined by the designated source id.
    /// </summary>
    public interface IBidirectionalAssociationCollectionTransformator
    {
        /// <summary>
        /// Creates a collection of ServiceObjects representing a bidirecitonal association.
        /// The target of the association is determined by the appropriate association end
        /// identified by the sourceId.
        /// </summary>
        /// <param name="associationLinkCollection">A collection of association links identifying the
        ///                                         source and target of all associations of a given
        ///                                         relationship</param>
        /// <param name="sourceId">The id of the source object</param>
        /// <returns>An IEnumerable of associated target ids.</returns>
        IEnumerable<IServiceObject> TransformToTargetCollection(IEnumerable<IAssociationLink> associationLinkCollection,
                                                              IIdObject sourceId);
    }
}
