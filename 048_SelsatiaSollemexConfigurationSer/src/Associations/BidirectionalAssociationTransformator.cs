/*
 * Picks how one association link appears from one of its ends. It returns the linked object itself
 * when a parser exists for the other end's category, and otherwise a stand-alone association model
 * built from the ids.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class BidirectionalAssociationTransformator : IBidirectionalAssociationTransformator
    {
        private readonly IConcreteModelAvailability concreteModelAvailability;
        private readonly Func<Tuple<IIdObject, IIdObject>, EntityType, bool, IAssociationModel> createAssociationModelInstance;

        public BidirectionalAssociationTransformator(IConcreteModelAvailability concreteModelAvailability, Func<Tuple<IIdObject, IIdObject>, EntityType, bool, IAssociationModel> createAssociationModelInstance)
        {
            this.createAssociationModelInstance = createAssociationModelInstance;
            this.concreteModelAvailability = concreteModelAvailability;
        }

        public IServiceObject GetUnidirectionalAssocationRepresentation(IAssociationLink associationLink, IIdObject sourceId)
        {
            if (associationLink.IsAssociatedWith(sourceId))
            {
                // Availability depends on whether any entity parser is registered for the category
                // of the end opposite sourceId.
                bool isCategoryAvailable = concreteModelAvailability.GetAvailability(associationLink.GetTargetCategory(sourceId));

                if (isCategoryAvailable)
                {
                    return associationLink.GetOtherAssociation(sourceId);
                }

                // The tuple pairs the other end's id with the link's own id, and the new model
                // takes the link's Deletable flag and the target category.
                return createAssociationModelInstance(new Tuple<IIdObject, IIdObject>(associationLink.GetOtherAssociationId(sourceId), associationLink.Id), associationLink.GetTargetCategory(sourceId), associationLink.Deletable);
            }

            // A link that does not involve sourceId has no representation from that side.
            return null;
        }
    }
}
