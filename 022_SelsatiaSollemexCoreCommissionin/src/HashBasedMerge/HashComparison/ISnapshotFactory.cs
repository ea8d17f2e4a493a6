/*
 * Declares two overloads that build a snapshot, one from association entries and one from
 * association links. Both sources therefore yield the same snapshot type.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    internal interface ISnapshotFactory
    {
        ISnapshot Create(IEnumerable<IAssocEntry> entries);

        ISnapshot Create(IEnumerable<IAssociationLink> entries);
    }
}
