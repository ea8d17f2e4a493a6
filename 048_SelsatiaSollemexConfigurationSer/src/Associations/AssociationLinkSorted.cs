/*
 * Holds one association link as a list of member ends and answers questions from the side of one
 * end. Given a source id, it finds that member and the other one, reads or updates their sort
 * indexes, reports the other end's category and can load the other side through a repository.
 * Members are matched by IIdObject equality, except in IsAssociatedWith(string), which compares
 * plain Id strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class AssociationLinkSorted : IAssociationLink
    {
        public AssociationLinkSorted(IEnumerable<IBidirectionalAssociationMember> associationMembers, IIdObject id = null, bool deletable = true,
            string uaid = "")
        {
            // ToList copies the members once, so later changes to the passed sequence do not reach
            // this link.
            AssociationMembers = associationMembers?.ToList();
            this.Id = id;
            this.Deletable = deletable;
            this.Uaid = uaid;
        }

        public IList<IBidirectionalAssociationMember> AssociationMembers { get; }

        public IIdObject Id { get; set; }

        public bool Deletable { get; internal set; }

        public string Uaid { get; internal set; }

        public T GetOtherAssociation<T>(IIdObject sourceId, IRepository repository)
            where T : class
        {
            var otherId = GetOtherAssociationId(sourceId);
            // Returns null without querying the repository when there is no other member for
            // sourceId.
            return otherId != null ? repository.GetById<T>(otherId) : null;
        }

        public IIdObject GetOtherAssociationId(IIdObject sourceId)
        {
            return OtherMember(sourceId)?.IdObject;
        }

        public string GetSortIndex(IIdObject sourceId)
        {
            return RespectingMember(sourceId)?.SortIndex;
        }

        public string GetOtherSortIndex(IIdObject sourceId)
        {
            return OtherMember(sourceId)?.SortIndex;
        }

        public void UpdateSortIndex(IIdObject sourceId, string newIndex)
        {
            // Does nothing when sourceId is not a member; only the first matching member is
            // updated.
            RespectingMember(sourceId)?.UpdateSortIndex(newIndex);
        }

        /// <summary>
        /// The category of the other end; EntityType.None when sourceId is no member.
        /// </summary>
        public EntityType GetTargetCategory(IIdObject sourceId)
        {
            // Also None when every member equals sourceId, because OtherMember then finds no other
            // end.
            return OtherMember(sourceId)?.Category ?? EntityType.None;
        }

        public override string ToString()
        {
            return $"{nameof(AssociationLinkSorted)}: [{Id}] [{Uaid}] [{string.Join<IBidirectionalAssociationMember>(" <-> ", AssociationMembers)}]";
        }

        public bool IsAssociatedWith(string sourceId)
        {
            return AssociationMembers.Any(associationMember => sourceId.Equals(associationMember.IdObject.Id));
        }

        public bool IsAssociatedWith(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink)
        {
            // The id returned by GetParentId on the unidirectional link's own id is matched
            // against each member's Id string.
            var sourceId = unidirectionalAtomAssociationLink.Id.GetParentId();
            return IsAssociatedWith(sourceId);
        }

        private IBidirectionalAssociationMember RespectingMember(IIdObject sourceId)
        {
            return AssociationMembers.FirstOrDefault(associationMember => sourceId.Equals(associationMember.IdObject));
        }

        private IBidirectionalAssociationMember OtherMember(IIdObject sourceId)
        {
            // For members A and B, source A yields B and source C yields null; if both ends equal
            // the source, the result is null too.
            return RespectingMember(sourceId) != null
                ? AssociationMembers.FirstOrDefault(associationMember => !sourceId.Equals(associationMember.IdObject))
                : null;
        }
    }
}
