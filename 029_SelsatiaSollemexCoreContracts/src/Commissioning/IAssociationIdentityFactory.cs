/*
 * Builds an association identity from either an imported association entry or an association link.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IAssociationIdentityFactory
    {
        IAssociationIdentity Create(IAssocEntry arg);

        IAssociationIdentity Create(IAssociationLink arg);
    }
}
