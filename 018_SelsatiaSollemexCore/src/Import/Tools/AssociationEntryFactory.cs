/*
 * Builds the pair of association entries that link two entities, one entry for each side.
 * CreateAssociations turns both URIs into bidirectional members and takes each member's entity
 * type from its parent collection name. It converts the association's qualified name into a shared
 * uaid string, then calls CreateAssocEntry once per side with the two members in opposite order.
 * CreateAssocEntry creates a new id in that side's collection, builds the link through the
 * injected creator, serializes it with the link parser, and wraps uri, collection and XML through
 * the entry creator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.Tools
{
    public class AssociationEntryFactory : IAssociationEntryFactory
    {
        /// <summary>
        /// The converters are looked up once per type and shared by all instances; they map
        /// qualified names to strings and collection names to EntityType values.
        /// </summary>
        private static readonly System.ComponentModel.TypeConverter QualifiedNameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));
        private static readonly System.ComponentModel.TypeConverter EntityTypeConverter = TypeDescriptor.GetConverter(typeof(EntityType));

        private readonly IAssociationLinkParser associationLinkParser;
        private readonly Func<IIdObject, string, EntityType, IBidirectionalAssociationMember> associationMemberCreator;
        private readonly Func<IEnumerable<IBidirectionalAssociationMember>, IIdObject, bool, string, IAssociationLink> associationLinkCreator;
        private readonly Func<string, QualifiedName, XElement, IAssocEntry> associationEntryCreator;

        public AssociationEntryFactory(
            IAssociationLinkParser associationLinkParser,
            Func<IIdObject, string, EntityType, IBidirectionalAssociationMember> associationMemberCreator,
            Func<IEnumerable<IBidirectionalAssociationMember>, IIdObject, bool, string, IAssociationLink> associationLinkCreator,
            Func<string, QualifiedName, XElement, IAssocEntry> associationEntryCreator)
        {
            this.associationLinkParser = associationLinkParser;
            this.associationMemberCreator = associationMemberCreator;
            this.associationLinkCreator = associationLinkCreator;
            this.associationEntryCreator = associationEntryCreator;
        }

        /// <summary>
        /// This is an iterator method, so nothing runs until the result is enumerated, and each new
        /// enumeration rebuilds both members and asks for fresh ids again. The source entry is
        /// yielded first and the target entry second.
        /// </summary>
        public IEnumerable<IAssocEntry> CreateAssociations(
            string sourceUri,
            string targetUri,
            QualifiedName sourceToTargetQualifiedName,
            QualifiedName targetToSourceQualifiedName,
            QualifiedName associationQualifiedName)
        {
            IBidirectionalAssociationMember sourceAssociationMember = CreateBidirectionalAssociationMember(sourceUri);
            IBidirectionalAssociationMember targetAssociationMember = CreateBidirectionalAssociationMember(targetUri);

            string uaid = QualifiedNameConverter.ConvertToString(associationQualifiedName);

            // The side that owns the entry is listed first in the link's member array, so the
            // source entry holds [source, target] and the target entry holds [target, source];
            // both carry the same uaid.
            yield return CreateAssocEntry(sourceUri, sourceToTargetQualifiedName, uaid, sourceAssociationMember, targetAssociationMember);
            yield return CreateAssocEntry(targetUri, targetToSourceQualifiedName, uaid, targetAssociationMember, sourceAssociationMember);
        }

        private IBidirectionalAssociationMember CreateBidirectionalAssociationMember(string uri)
        {
            var idObject = new IdObject(uri);
            // Every trailing 's' is cut from the parent collection name before conversion, so
            // "Devices" becomes "Device". The converted value is unboxed straight to EntityType.
            var entityType = (EntityType)EntityTypeConverter.ConvertFrom(idObject.GetQualifiedNameOfParentCollection().TrimEnd('s'));
            return this.associationMemberCreator(idObject, string.Empty, entityType);
        }

        private IAssocEntry CreateAssocEntry(
            string uri,
            QualifiedName collectionQualifiedName,
            string uaid, 
            IBidirectionalAssociationMember bidirectionalAssociationMember1,
            IBidirectionalAssociationMember bidirectionalAssociationMember2)
        {
            IdObject uaidIdObject = IdObject.CreateNewId(uri, collectionQualifiedName);

            IAssociationLink associationLink = associationLinkCreator(
                new[] { bidirectionalAssociationMember1, bidirectionalAssociationMember2 },
                uaidIdObject,
                true,
                uaid);

            XElement serializedAssociationLink = associationLinkParser.Serialize(associationLink);
            // Id?.UriString passes null as the entry's uri when the link has no Id, instead of
            // throwing.
            return associationEntryCreator(associationLink.Id?.UriString, collectionQualifiedName, serializedAssociationLink);
        }
    }
}
