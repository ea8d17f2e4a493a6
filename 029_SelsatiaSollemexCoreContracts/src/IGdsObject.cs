/*
 * Service object with a logical name, an addressing scheme prefix and separator group, and a
 * get-only sequence of foreign URN associations. SetForeignUrn is the only member here that
 * accepts a foreign URN.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IGdsObject : IServiceObject
    {
        string LogicalName { get; set; }
        string AddressingSchemePrefix { get; }
        AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup { get; }
        IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        void SetForeignUrn(string urn);
    }
}
