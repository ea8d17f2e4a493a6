/*
 * Describes a collection that takes part in associations through its association uid, qualified
 * name, uid and URI part.
 */
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IAssociationCollection
    {
        string AssociationUid { get; }

        QualifiedName QualifiedName { get; }

        string Uid { get; }
        string UriPart { get; }
    }
}
