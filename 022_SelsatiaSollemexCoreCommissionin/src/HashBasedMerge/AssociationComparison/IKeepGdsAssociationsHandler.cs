/*
 * Declares the gds-side handler, which takes a sequence of association identities. Its obvobex
 * counterpart keeps the obvobex side of such associations.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    internal interface IKeepGdsAssociationsHandler
    {
        void Execute(IEnumerable<IAssociationIdentity> resultConflictingAssociations);
    }
}
