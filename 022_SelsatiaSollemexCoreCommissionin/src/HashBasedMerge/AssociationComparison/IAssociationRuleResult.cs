/*
 * Result of an association rule. It holds a conflict flag, the conflicting gds and obvobex pairs,
 * and associations that do not conflict but are marked redundant.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    internal interface IAssociationRuleResult
    {
        bool ConflictDetected { get; }

        IEnumerable<IAssociationConflict> ConflictingAssociations { get; }

        IEnumerable<IAssociationIdentity> NonConflictingButRedundant { get; }
    }
}
