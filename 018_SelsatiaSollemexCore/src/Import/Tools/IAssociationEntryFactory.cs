/*
 * Creates association entries between a source URI and a target URI. It takes qualified names for
 * each direction and for the association itself, and may return several entries.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.Tools
{
    public interface IAssociationEntryFactory
    {
        IEnumerable<IAssocEntry> CreateAssociations(
            string sourceUri,
            string targetUri,
            QualifiedName sourceToTargetQualifiedName,
            QualifiedName targetToSourceQualifiedName,
            QualifiedName associationQualifiedName);
    }
}
