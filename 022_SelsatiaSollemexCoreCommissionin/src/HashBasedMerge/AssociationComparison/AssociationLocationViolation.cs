/*
 * Decides whether an association newly added by GDS collides with an Obvobex location association
 * for the same function. It resolves the new association's first two ends against the cached
 * repository to find which end is a function and which is a location. It then scans the Obvobex
 * snapshot for associations with the same Uaid that touch that function. The first such
 * association that also links to some id other than the function and the new location, and that is
 * missing from the last commissioning snapshot, is returned as the conflict; otherwise the result
 * is null. The repository and both snapshots are resolved from the scope lazily, on first use.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using System;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Interfaces;

    internal class AssociationLocationViolation : IAssociationViolation
    {
        private readonly Lazy<IRepository> repository;
        private readonly Lazy<ISnapshot> obvobexSnapshot;
        private readonly Lazy<ISnapshot> lastCommissioningSnapshot;

        public AssociationLocationViolation(IRuntimeScope scope)
        {
            this.repository = new Lazy<IRepository>(scope.Resolve<IRepository>);
            this.obvobexSnapshot = new Lazy<ISnapshot>(() => scope.Resolve<IAssociationSnapshotService>().ObvobexSnapshot);
            this.lastCommissioningSnapshot = new Lazy<ISnapshot>(() => scope.Resolve<IAssociationSnapshotService>().LastCommissioningSnapshot);
        }

        public IAssociationConflict Check(IAssociationIdentity newGdsAssociation)
        {
            return this.IsObvobexLocationAssociationNew(newGdsAssociation);
        }

        private AssociationConflict IsObvobexLocationAssociationNew(IAssociationIdentity newGdsLocationAssociation)
        {
            FunctionLocation functionLocation = this.GetExistingFunctionLocation(newGdsLocationAssociation);

            if (functionLocation != null)
            {
                // Keeps only Obvobex associations of the same kind (same Uaid) that have the
                // function's id among their linked ids.
                foreach (var assoc in this.obvobexSnapshot.Value.Where(assoc => assoc.Uaid == newGdsLocationAssociation.Uaid).Where(locationAssoc => locationAssoc.LinkedIds.Any(end => end == functionLocation.FunctionId)))
                {
                    // Example: the new association links function F to location L1. An Obvobex
                    // association F–L2 leaves L2 after both filters, so it conflicts. An Obvobex
                    // association F–L1 leaves nothing, so it does not conflict.
                    var conflictingAssociation = assoc.LinkedIds.Where(linkedId => linkedId != functionLocation.FunctionId).Where(locationId => locationId != functionLocation.Location).Any();
                    // An Obvobex link to a different location counts only if it is not in the last
                    // commissioning snapshot. The loop returns the first association that
                    // qualifies.
                    if (conflictingAssociation && this.ModifiedSinceLastCommissioning(assoc))
                    {
                        return new AssociationConflict { GdsAssociation = newGdsLocationAssociation, ObvobexAssociation = assoc };
                    }
                }
            }

            return null;
        }

        private bool ModifiedSinceLastCommissioning(IAssociationIdentity potentiallyConflictingAssociation)
        {
            return !this.lastCommissioningSnapshot.Value.Contains(potentiallyConflictingAssociation);
        }

        /// <summary>
        /// ElementAt throws when the association has fewer than two linked ids, and any ids after
        /// the second are ignored. Both orders are tried, so the function may be either end; if
        /// neither order yields a cached function and a cached location, the result is null.
        /// </summary>
        private FunctionLocation GetExistingFunctionLocation(IAssociationIdentity association)
        {
            var firstEnd = association.LinkedIds.ElementAt(0);
            var secondEnd = association.LinkedIds.ElementAt(1);

            var function = this.repository.Value.GetCachedModelById<Contracts.Channel.IFunctionModel>(firstEnd);
            var location = this.repository.Value.GetCachedModelById<Contracts.Buildings.ILocationModel>(secondEnd);

            if (function != null && location != null)
            {
                return new FunctionLocation { Function = function, Location = secondEnd };
            }

            function = this.repository.Value.GetCachedModelById<Contracts.Channel.IFunctionModel>(secondEnd);
            location = this.repository.Value.GetCachedModelById<Contracts.Buildings.ILocationModel>(firstEnd);

            if (function != null && location != null)
            {
                return new FunctionLocation { Function = function, Location = firstEnd };
            }

            return null;
        }

        private class FunctionLocation
        {
            public Contracts.Channel.IFunctionModel Function { get; set; }

            public string Location { get; set; }

            /// <summary>
            /// The id is null when Function or its Id is null, and then no linked id can equal it.
            /// </summary>
            public string FunctionId => this.Function?.Id?.Id;
        }
    }
}
