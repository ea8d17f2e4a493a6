/*
 * Builds the first comparison stage result by combining the hash comparer's entity modifications
 * with association modifications. Those are computed from three association snapshots: GDS, last
 * commissioning and Obvobex. The nested SnapshotFactory turns association entries or links into
 * ordered, duplicate-free Snapshot collections of association identities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    internal class EntryComparer : IEntryComparer
    {
        private readonly ICommissioningHashComparer hashComparer;
        private readonly Func<IAssociationModificationFactory> createAssociationModificationFactory;

        public EntryComparer(ICommissioningHashComparer hashComparer, Func<IAssociationModificationFactory> createAssociationModificationFactory)
        {
            this.hashComparer = hashComparer;
            this.createAssociationModificationFactory = createAssociationModificationFactory;
        }

        public IFirstComparisonStageResult Create(
            IProjectZipCollectorResult projectZipCollectorResult, 
            IHashTableCollectorResult hashTables, 
            IAssociationSnapshotService snapshotService)
        {
            // A null comparer gives null EntityModifications and NothingToCompare false; otherwise
            // the comparer's own NothingToCompare is copied through.
            var firstComparisonStageResult = hashComparer?.CompareHashTables(projectZipCollectorResult, hashTables);
            var associationModificationFactory = CreateAssociationModificationFactory(snapshotService);

            var result = new FirstComparisonStageResult()
            {
                EntityModifications = firstComparisonStageResult?.EntityModifications,
                NothingToCompare = firstComparisonStageResult?.NothingToCompare ?? false,
                AssociationModifications = associationModificationFactory
            };

            return result;
        }

        private IAssociationModifications CreateAssociationModificationFactory(IAssociationSnapshotService snapshotService)
        {
            // A new factory is taken from the delegate on each call. When the delegate is null,
            // the ?. short-circuits the whole call, arguments included, so snapshotService is not
            // read and the result is null.
            return createAssociationModificationFactory?.Invoke().Create(snapshotService.GdsSnapshot, snapshotService.LastCommissioningSnapshot, snapshotService.ObvobexSnapshot);
        }

        internal class SnapshotFactory : ISnapshotFactory
        {
            private readonly IAssociationIdentityFactory associationIdentityFactory;

            public SnapshotFactory(IAssociationIdentityFactory associationIdentityFactory)
            {
                this.associationIdentityFactory = associationIdentityFactory;
            }

            public ISnapshot Create(IEnumerable<IAssocEntry> entries)
            {
                // Each entry maps to an identity through the identity factory; ToList runs that
                // mapping once, here.
                return new Snapshot(entries.Select(associationIdentityFactory.Create).ToList());
            }

            public ISnapshot Create(IEnumerable<IAssociationLink> entries)
            {
                return new Snapshot(entries.Select(associationIdentityFactory.Create).ToList());
            }

            internal class Snapshot : ISnapshot
            {
                private readonly IEnumerable<IAssociationIdentity> associationIdentities;

                public Snapshot(IEnumerable<IAssociationIdentity> associationIdentities)
                {
                    // Sorted by the association key's relative URI. Distinct then drops entries
                    // equal to an earlier one while keeping that order, and ToArray fixes the
                    // result, so enumeration is stable and repeatable.
                    this.associationIdentities = associationIdentities
                        .OrderBy(assoc => assoc.AssociationKey.RelativeUri)
                        .Distinct()
                        .ToArray();
                }

                public IAssociationIdentity this[IAssociationIdentity item]
                {
                    get
                    {
                        // Returns the stored identity equal to item, not item itself. Single
                        // throws InvalidOperationException when no stored identity, or more than
                        // one, is equal.
                        return this.associationIdentities.Single(associationIdentity => associationIdentity.Equals(item));
                    }
                }

                public IEnumerator<IAssociationIdentity> GetEnumerator()
                {
                    return this.associationIdentities.GetEnumerator();
                }

                public bool Contains(IAssociationIdentity association)
                {
                    // Uses the identities' own equality, the same test Distinct and the indexer
                    // apply.
                    return this.associationIdentities.Contains(association);
                }

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return this.GetEnumerator();
                }
            }
        }
    }
}
