/*
 * Creates a new association entry for a source URI, with the collection type given either as a
 * QualifiedName or as a string.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Types;
namespace Selsatia.Sollemex.Core.Interfaces.Import.Tools
{
    public interface IAssociationService
    {
        IAssocEntry CreateAssociation(QualifiedName collectionType, string sourceUri);

        IAssocEntry CreateAssociation(string collection, string sourceUri);
    }
}
