/*
 * Rewrites an association link so that it points at a new entity in place of an old one. Execute
 * wraps the original link in a PatchedAssociation and passes its own id and both member ids
 * through the id patcher. Deletability, Uaid, categories and sort indexes are still read from the
 * wrapped link. Execute expects the link to have at least two members, because it reads indexes 0
 * and 1.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    class AssociationLinkPatcher : IAssociationLinkPatcher
    {
        /// <summary>
        /// Does all the id rewriting; both patch methods below call it.
        /// </summary>
        private readonly IIdPatcher idpatcher;

        public AssociationLinkPatcher(IIdPatcher idpatcher)
        {
            this.idpatcher = idpatcher;
        }

        /// <summary>
        /// The link's own id is always rewritten into a new id. A member id only gets the new
        /// entity id when it equals oldEntityId. Example: the members are "A" and "B", old is "A"
        /// and new is "C". TargetId1 gets its project id patched and then becomes "C", while
        /// TargetId2 only gets the project id patch.
        /// </summary>
        public IAssociationLink Execute(IAssociationLink parser, string oldEntityId, string newEntityId)
        {
            return new PatchedAssociation(parser)
            {
                Id = PatchSelfUri(parser.Id, oldEntityId, newEntityId),
                TargetId1 = PatchIds(parser.AssociationMembers[0].IdObject, oldEntityId, newEntityId),
                TargetId2 = PatchIds(parser.AssociationMembers[1].IdObject, oldEntityId, newEntityId)
            };
        }

        /// <summary>
        /// The order matters: the project id is patched first, then oldEntityId is replaced inside
        /// that result, and GenerateNewId works on the replaced object.
        /// </summary>
        private IIdObject PatchSelfUri(IIdObject id, string oldEntityId, string newEntityId)
        {
            var idObject = idpatcher.PatchProjectId(id);
            idObject = idpatcher.ReplaceId(idObject, oldEntityId, newEntityId);

            return idpatcher.GenerateNewId(idObject);
        }

        private IIdObject PatchIds(IIdObject idObject, string oldId, string newId)
        {
            var patchedIdObject = idpatcher.PatchProjectId(idObject);
            // The match is tested on the id as passed in, not on the project-patched copy. A null
            // object or a null Id fails the test and gets only the project patch.
            if (idObject?.Id?.Equals(oldId) == true)
            {
                return idpatcher.PatchEntityId(patchedIdObject, newId);
            }
            return patchedIdObject;
        }

        /// <summary>
        /// Keeps the original link. Execute sets Id and both targets once; every other property
        /// reads through to the original.
        /// </summary>
        class PatchedAssociation : IAssociationLink
        {
            private readonly IAssociationLink parser;

            public PatchedAssociation(IAssociationLink parser)
            {
                this.parser = parser;
            }

            public IIdObject Id { get; set; }

            public bool Deletable => parser.Deletable;

            public IIdObject TargetId1 { get; internal set; }

            public IIdObject TargetId2 { get; internal set; }

            public string Uaid => parser.Uaid;

            /// <summary>
            /// Reads the original link's Id, not the patched one, so Uid keeps the old value.
            /// </summary>
            public string Uid => parser.Id?.Id;

            public EntityType Category1 => parser.AssociationMembers[0].Category;

            public EntityType Category2 => parser.AssociationMembers[1].Category;

            /// <summary>
            /// The two ends with the patched ids; category and sort index stay those of the old link.
            /// </summary>
            public IList<IBidirectionalAssociationMember> AssociationMembers => new IBidirectionalAssociationMember[]
            {
                new BidirectionalAssociationMember(TargetId1, parser.AssociationMembers[0].SortIndex, parser.AssociationMembers[0].Category),
                new BidirectionalAssociationMember(TargetId2, parser.AssociationMembers[1].SortIndex, parser.AssociationMembers[1].Category)
            };

            public override string ToString()
            {
                return $"[Uaid: {Uaid}] [Uid:{Uid}] [TargetId1: {TargetId1.Id}] [TargetId2: {TargetId2.Id}]";
            }

            public T GetOtherAssociation<T>(IIdObject sourceId, IRepository repository) where T : class
            {
                throw new System.NotImplementedException();
            }

            public IIdObject GetOtherAssociationId(IIdObject sourceId)
            {
                throw new System.NotImplementedException();
            }

            public EntityType GetTargetCategory(IIdObject sourceId)
            {
                throw new System.NotImplementedException();
            }

            public bool IsAssociatedWith(string sourceId)
            {
                throw new System.NotImplementedException();
            }

            public bool IsAssociatedWith(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink)
            {
                throw new System.NotImplementedException();
            }

            /// <summary>
            /// Compares sourceId with the patched target ids but returns the sort index stored on
            /// the original member at the same position. Target 1 is checked first, so it wins if
            /// both targets share an id. Returns null when neither matches.
            /// </summary>
            public string GetSortIndex(IIdObject sourceId)
            {
                if (sourceId.Id.Equals(TargetId1.Id))
                {
                    return this.parser.AssociationMembers[0].SortIndex;
                }
                if (sourceId.Id.Equals(TargetId2.Id))
                {
                    return this.parser.AssociationMembers[1].SortIndex;
                }
                return null;
            }

            public string GetOtherSortIndex(IIdObject sourceId)
            {
                throw new System.NotImplementedException();
            }

            public void UpdateSortIndex(IIdObject sourceId, string newIndex)
            {
                throw new System.NotImplementedException();
            }

            public IAssociationLink Copy()
            {
                throw new System.NotImplementedException();
            }
        }
    }
}
