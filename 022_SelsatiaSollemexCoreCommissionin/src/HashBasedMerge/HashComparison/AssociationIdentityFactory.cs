/*
 * Builds association identities for the hash comparison from either of two sources. An imported
 * association entry needs only the entry itself. A configuration-service association link also
 * needs the injected key factory to form its identity.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

#pragma warning disable 1591

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    internal class AssociationIdentityFactory : IAssociationIdentityFactory
    {
        private readonly IKeyFactory keyFactory;

        public AssociationIdentityFactory(IKeyFactory keyFactory)
        {
            this.keyFactory = keyFactory;
        }

        public IAssociationIdentity Create(IAssocEntry arg)
        {
            return new AssociationIdentity(arg);
        }

        /// <summary>
        /// Only this overload uses the key factory; identities from imported entries are built
        /// without it.
        /// </summary>
        public IAssociationIdentity Create(IAssociationLink arg)
        {
            return new AssociationIdentity(arg, this.keyFactory);
        }
    }
}
