/*
 * A set of association identities that can be enumerated, looked up by identity, or tested for
 * membership.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface ISnapshot : IEnumerable<IAssociationIdentity>
    {
        IAssociationIdentity this[IAssociationIdentity item] { get; }

        bool Contains(IAssociationIdentity association);
    }
}
