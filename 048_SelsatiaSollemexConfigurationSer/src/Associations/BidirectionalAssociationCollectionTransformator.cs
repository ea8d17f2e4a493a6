/*
 * Maps each association link to the form seen from one source object, handing every link to the
 * bidirectional transformator.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    using System.Linq;

    using Selsatia.Sollemex.Universal.Interfaces;

    public class BidirectionalAssociationCollectionTransformator : IBidirectionalAssociationCollectionTransformator
    {
        private IBidirectionalAssociationTransformator associationTransformator;
        public BidirectionalAssociationCollectionTransformator(IBidirectionalAssociationTransformator associationTransformator)
        {
            this.associationTransformator = associationTransformator;
        }

        public IEnumerable<IServiceObject> TransformToTargetCollection(IEnumerable<IAssociationLink> associationLinkCollection, IIdObject sourceId)
        {
            // The Select is lazy, so the transformator runs again on each enumeration, and links
            // not tied to sourceId yield null entries instead of being skipped.
            return associationLinkCollection.Select(al => associationTransformator.GetUnidirectionalAssocationRepresentation(al, sourceId));
        }
    }
}
