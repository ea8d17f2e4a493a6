/*
 * Wraps an association link and adds keys for its members. Every IAssociationLink member forwards
 * to the wrapped link, and the Id setter writes through to it. Target keys come from passing each
 * member's IdObject to the key factory, and GetTarget looks one up by qualified name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Device
{
    internal class KeyedAssocEntry : IKeyedAssociationLink, IAssociationLink, IServiceObject
    {
        private readonly IAssociationLink assocEntry;

        private readonly IKeyFactory keyFactory;

        private Lazy<IEnumerable<IKey>> targetKeys;

        public KeyedAssocEntry(IAssociationLink assocEntry, IKeyFactory keyFactory)
        {
            this.assocEntry = assocEntry;
            this.keyFactory = keyFactory;
            // Reads the wrapped link's members straight away, so a null link throws here rather
            // than on first use.
            SetTargetKeys(assocEntry.AssociationMembers);
        }

        public IIdObject Id { get => this.assocEntry.Id; set => this.assocEntry.Id = value; }
        public bool Deletable => this.assocEntry.Deletable;
        public string Uaid => this.assocEntry.Uaid;

        public IList<IBidirectionalAssociationMember> AssociationMembers => this.assocEntry.AssociationMembers;

        public IEnumerable<IKey> TargetKeys => this.targetKeys.Value;

        public IKey GetTarget(QualifiedName targetName)
        {
            // Returns the first key whose qualified name matches, or null when none does.
            return TargetKeys.FirstOrDefault((target) => target.QualifiedNameEnum == targetName);
        }

        public T GetOtherAssociation<T>(IIdObject sourceId, IRepository repository) where T : class
        {
            return this.assocEntry.GetOtherAssociation<T>(sourceId, repository);
        }

        public IIdObject GetOtherAssociationId(IIdObject sourceId)
        {
            return this.assocEntry.GetOtherAssociationId(sourceId);
        }

        public EntityType GetTargetCategory(IIdObject sourceId)
        {
            return this.assocEntry.GetTargetCategory(sourceId);
        }

        public bool IsAssociatedWith(string sourceId)
        {
            return this.assocEntry.IsAssociatedWith(sourceId);
        }

        public bool IsAssociatedWith(IUnidirectionalAtomAssociationLink unidirectionalAtomAssociationLink)
        {
            return this.assocEntry.IsAssociatedWith(unidirectionalAtomAssociationLink);
        }

        public string GetSortIndex(IIdObject sourceId)
        {
            return this.assocEntry.GetSortIndex(sourceId);
        }

        public string GetOtherSortIndex(IIdObject sourceId)
        {
            return this.assocEntry.GetOtherSortIndex(sourceId);
        }

        public void UpdateSortIndex(IIdObject sourceId, string newIndex)
        {
            this.assocEntry.UpdateSortIndex(sourceId, newIndex);
        }

        private void SetTargetKeys(IList<IBidirectionalAssociationMember> assocEntryAssociationMembers)
        {
            // The Lazy caches only the deferred Select query, not a list of keys, so each
            // enumeration of TargetKeys calls the key factory again for every member. The member
            // list itself is captured now: items added to that same list later show up on later
            // enumerations, but a different list assigned to the wrapped link afterwards does not.
            this.targetKeys = new Lazy<IEnumerable<IKey>>(() => assocEntryAssociationMembers.Select(me => this.keyFactory.Create(me.IdObject)));
        }
    }
}
