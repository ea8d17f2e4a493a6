/*
 * Internal lookups over import entries: selects new functions from entries, lists associations of
 * an XML entry, and resolves an association's entry by type.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function
{
    internal interface IEntityRetriever
    {
        IEnumerable<IXmlEntry> GetNewFunctions(IEnumerable<IEntry> entries);

        IEnumerable<IAssocEntry> GetAssociatedEntities(IXmlEntry entry);

        IXmlEntry GetAssociatedEntry(IAssocEntry assocEntry, EntityType type);
    }
}
