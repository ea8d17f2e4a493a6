/*
 * Builds batch items that move an entity within an association by creating a new association link
 * through two injected delegates. One delegate makes each association member. The other assembles
 * the members into a link under a given id.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository.BatchItems
{
    public class AssociationLinkBatchItemFactory : IAssociationLinkBatchItemFactory
    {
        private readonly Func<IIdObject, string, IBidirectionalAssociationMember> associationMemberCreator;
        private readonly Func<IEnumerable<IBidirectionalAssociationMember>, IIdObject, IAssociationLink> associationLinkCreator;

        public AssociationLinkBatchItemFactory(Func<IIdObject, string, IBidirectionalAssociationMember> associationMemberCreator, Func<IEnumerable<IBidirectionalAssociationMember>, IIdObject, IAssociationLink> associationLinkCreator)
        {
            this.associationMemberCreator = associationMemberCreator;
            this.associationLinkCreator = associationLinkCreator;
        }

        public IBatchItem CreateUpdate(IIdObject moveMe, IIdObject targetId, QualifiedName associationName, ISmartIndex newSmartIndex)
        {
            // The link lives in moveMe's child collection for the given association name, so the
            // collection URI derives from the moved entity, not the target.
            var associationLinkUri = IdObject.GetChildCollectionUri(moveMe.UriString, associationName);

            // The target member carries no sort index. The moved member carries the new smart
            // index value, or null when no index is given.
            var associationMembers = new[]
            {
                this.associationMemberCreator(targetId, null),
                this.associationMemberCreator(moveMe, newSmartIndex?.Value)
            };

            var newAssociationLink = this.associationLinkCreator(associationMembers, new IdObject(associationLinkUri, null));

            // The batch URI is a freshly generated id derived from the link's collection URI, and
            // the operation type falls back to UpdateAssociationLink.
            return new AssociationLinkBatchItem(newAssociationLink, IdObject.CreateNewId(newAssociationLink.Id.UriString).UriString);
        }
    }
}
