/*
 * Fluent, enumerable filter over XML entries. Each Where method returns another IEntryQuery so
 * filters chain, narrowing by collection, parent, id or any predicate, and the results are read by
 * enumerating.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import.Tools
{
    public interface IEntryQuery : IEnumerable<IXmlEntry>
    {
        IEntryQuery WhereCollectionMatches(QualifiedName colletion);

        IEntryQuery WhereCollectionMatches(string colletion);

        IEntryQuery WhereParentMatches(IXmlEntry parent);

        IEntryQuery WhereIdMatches(string id);

        IEntryQuery Where(Predicate<IXmlEntry> matches);
    }
}
