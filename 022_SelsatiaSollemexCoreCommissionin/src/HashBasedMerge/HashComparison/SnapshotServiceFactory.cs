using System.Collections.Generic;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    internal class SnapshotServiceFactory : ISnapshotServiceFactory
    {
        private readonly ISnapshotFactory snapshotFactory;

        public SnapshotServiceFactory(ISnapshotFactory snapshotFactory)
        {
            this.snapshotFactory = snapshotFactory;
        }

        public IAssociationSnapshotService Create(IEnumerable<IAssocEntry> fromDevice, IEnumerable<IAssocEntry> fromService, IEnumerable<IAssocEntry> lastCommissioning)
        {
            return CreateSnapshotService(fromDevice, fromService, lastCommissioning);
        }

        /// <summary>
        /// The three parameters are filled by position: device entries become the Gds snapshot,
        /// service entries the Obvobex snapshot and last-commissioning entries the last commissioning
        /// snapshot. Swapping arguments at the call site would swap the snapshots.
        /// </summary>
        private SnapshotService CreateSnapshotService(IEnumerable<IAssocEntry> gdsEntries = default, IEnumerable<IAssocEntry> obvobexEntries = default, IEnumerable<IAssocEntry> lastCommissioningAssociations = null)
        {
            // A null source sequence is passed on to the snapshot factory unchanged.
            var gdsSnapshot                 = snapshotFactory?.Create(gdsEntries);
            var obvobexSnapshot                 = snapshotFactory?.Create(obvobexEntries);
            var lastCommissioningSnapshot   = snapshotFactory?.Create(lastCommissioningAssociations);
            var snapshot                    = new SnapshotService
            {
                GdsSnapshot = gdsSnapshot,
                ObvobexSnapshot = obvobexSnapshot,
                LastCommissioningSnapshot = lastCommissioningSnapshot,
            };

            return snapshot;
        }
    }
}
