/*
 * Represents an association link that carries only an identifier and a deletable flag.
 * AssociationLinkCreator returns this form when the parsed link has no link items.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class AssociationLinkInformation : IAssociationLink, IServiceObject
    {
        /// <summary>
        /// The parameter b becomes Deletable. Both values are stored as given, with no null check
        /// on id.
        /// </summary>
        public AssociationLinkInformation(IIdObject id, bool b)
        {
            this.Id = id;
            this.Deletable = b;
        }

        /// <summary>
        /// Id has a public setter, unlike Deletable, so callers can replace the identifier after
        /// construction.
        /// </summary>
        public IIdObject Id { get; set; }

        /// <summary>
        /// Deletable has a private setter and no member of this class assigns it outside the
        /// constructor, so it keeps its constructed value.
        /// </summary>
        public bool Deletable { get; private set; }

        public IIdObject TargetId1
        {
            get { throw new NotImplementedException(); }
        }

        public IIdObject TargetId2
        {
            get { throw new NotImplementedException(); }
        }

        public IIdObject AssociationId
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Uaid and Uid are get-only auto-properties that nothing in this class assigns, so they
        /// always read null.
        /// </summary>
        public string Uaid { get; }

        public string Uid { get; }

        public T GetOtherAssociation<T>(
            IIdObject sourceId,
            IRepository repository)
            where T : class
        {
            throw new NotImplementedException();
        }

        public IIdObject GetOtherAssociationId(IIdObject sourceId)
        {
            throw new NotImplementedException();
        }

        public EntityType GetTargetCategory(IIdObject sourceId)
        {
            throw new NotImplementedException();
        }

        public bool IsAssociatedWith(IIdObject sourceId)
        {
            throw new NotImplementedException();
        }

        public bool IsAssociatedWith(
            IUnidirectionalAtomAssociationLink
                unidirectionalAtomAssociationLink)
        {
            throw new NotImplementedException();
        }

        public string GetSortIndex(IIdObject sourceId)
        {
            throw new NotImplementedException();
        }

        public string GetOtherSortIndex(IIdObject sourceId)
        {
            throw new NotImplementedException();
        }

        public void UpdateSortIndex(
            IIdObject sourceId,
            string newIndex)
        {
            throw new NotImplementedException();
        }

        public IAssociationLink Copy()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Category1 and Category2 are never assigned here, so both hold the default value of
        /// EntityType.
        /// </summary>
        public EntityType Category1 { get; }
        public EntityType Category2 { get; }
        public IAssociationLink Duplicate()
        {
            throw new NotImplementedException();
        }
    }
}
