/*
 * Queries a set of import entries, which it also enumerates as IEntry, for associations, parents,
 * children, subtrees, users, security areas, rights, typed elements and channels. Lookups take
 * entries, id strings, IIdObject ids, QualifiedName collections or EntityType filters, and most
 * results are IXmlEntry sequences.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.User.Model;
    using Selsatia.Sollemex.Core.Contracts.User.Service;
    using Selsatia.Sollemex.Universal.Types;

    public interface IEntityRetriever : IEnumerable<IEntry>
    {
        IEnumerable<IAssocEntry> GetAssociationsAssociatedWith(IEntry entry);

        /// <summary>
        /// Same as the overload above, further filtered by qualifiedName.
        /// </summary>
        IEnumerable<IAssocEntry> GetAssociationsAssociatedWith(IEntry entry, QualifiedName qualifiedName);
 
        IEnumerable<IAssocEntry> GetAssociations(QualifiedName qualifiedName);

        IXmlEntry GetAssociatedEntry(IAssocEntry assocEntry, EntityType type);

        IEnumerable<IXmlEntry> GetAssociatedEntries(IXmlEntry entry, EntityType targetType);

        IEnumerable<IEntry> GetSubTreeOf(IEntry entity);

        /// <summary>
        /// Typed child lookups with T constrained to IEntry; this overload also filters by
        /// qualifiedName and the next one does not.
        /// </summary>
        IEnumerable<T> GetChildren<T>(IEntry parent, QualifiedName qualifiedName)
            where T : IEntry;
        
        IEnumerable<T> GetChildren<T>(IEntry parent)
            where T : IEntry;

        IEnumerable<IXmlEntry> GetEntries(QualifiedName entryCollection);

        IXmlEntry GetParentOf(IXmlEntry childEntry);

        IEnumerable<IXmlEntry> GetUsers();

        IEnumerable<IXmlEntry> GetUsers(BuiltInUserTypes builtInUserType);

        IEnumerable<IXmlEntry> GetUsers(UserRole userRole);

        /// <summary>
        /// Two id lookups: one takes an IIdObject, the other a raw id string.
        /// </summary>
        IEntry GetBy(IIdObject entityId);

        IEntry GetBy(string entityId);

        IEnumerable<IXmlEntry> GetSecurityAreas();

        /// <summary>
        /// associationQualifiedName is a nullable QualifiedName defaulting to null, so callers may
        /// omit it.
        /// </summary>
        IEnumerable<IXmlEntry> GetAssociatedEntities(string sourceId, QualifiedName? associationQualifiedName = null);

        IEnumerable<IXmlEntry> GetAssociatedSecurityAreaRights(string entityId);

        IXmlEntry GetProfile(IXmlEntry user);

        IEnumerable<IXmlEntry> GetSecurityAreaRights();

        IEnumerable<IXmlEntry> GetTypedElements(TypedElementTypeEnum type);

        IEnumerable<IXmlEntry> GetChannels(string typeUrn);
    }
}
