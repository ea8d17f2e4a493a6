/*
 * Retrieves the sortable app items under a location entry. These are its child XML entries and its
 * associations, limited to the given association types passed as qualified names.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex
{
    public interface ISortableAppItemsRetriever
    {
        IEnumerable<IXmlEntry> GetChildren(IEntry locationEntry);

        IEnumerable<IAssocEntry> GetAssociations(IEntry locationEntry, IEnumerable<QualifiedName> associationTypes);
    }
}
