/*
 * Fluent, enumerable filter over association entries. Each Where method returns another
 * IAssociationQuery, so filters chain together and the result is read by enumerating. Filters
 * cover the collection and the parent or opposite entry. They also apply string predicates to the
 * URI, id or collection of the source end, the target end, or either end.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import.Tools
{
    public interface IAssociationQuery: IEnumerable<IAssocEntry>
    {
        /// <summary>
        /// The QualifiedName overload and the string overload both filter by collection type.
        /// </summary>
        IAssociationQuery WhereCollectionMatches(QualifiedName colletion);

        IAssociationQuery WhereCollectionMatches(string colletion);

        IAssociationQuery WhereParentMatches(IXmlEntry parent);

        IAssociationQuery WhereOppositeMatches(IXmlEntry opposite);

        IAssociationQuery WhereSourceUriMatches(Predicate<string> matches);

        IAssociationQuery WhereSourceIdMatches(Predicate<string> matches);

        IAssociationQuery WhereSourceCollectionMatches(Predicate<string> matches);

        IAssociationQuery WhereTargetUriMatches(Predicate<string> matches);

        IAssociationQuery WhereTargetIdMatches (Predicate<string> matches);

        IAssociationQuery WhereTargetCollectionMatches(Predicate<string> matches);

        IAssociationQuery WhereAnyEndUriMatches(Predicate<string> matches);

        IAssociationQuery WhereAnyEndIdMatches(Predicate<string> matches);

        IAssociationQuery WhereAnyEndCollectionMatches(Predicate<string> matches);
    }
}
