namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using System;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// The trade counterpart of <see cref="AssociationLocationViolation"/>: a trade association of a function that the
    /// device added conflicts with a project association binding the same function to another trade, made since the
    /// last commissioning.
    /// </summary>
    internal class AssociationTradeViolation : IAssociationViolation
    {
        private readonly Lazy<IRepository> repository;
        private readonly Lazy<ISnapshot> obvobexSnapshot;
        private readonly Lazy<ISnapshot> lastCommissioningSnapshot;

        public AssociationTradeViolation(IRuntimeScope scope)
        {
            this.repository = new Lazy<IRepository>(scope.Resolve<IRepository>);
            this.obvobexSnapshot = new Lazy<ISnapshot>(() => scope.Resolve<IAssociationSnapshotService>().ObvobexSnapshot);
            this.lastCommissioningSnapshot = new Lazy<ISnapshot>(() => scope.Resolve<IAssociationSnapshotService>().LastCommissioningSnapshot);
        }

        public IAssociationConflict Check(IAssociationIdentity newGdsAssociation)
        {
            var ends = newGdsAssociation.LinkedIds.ToList();
            var functionId = ends.FirstOrDefault(id => this.repository.Value.GetCachedModelById<Contracts.Channel.IFunctionModel>(id) != null);
            var tradeId = ends.FirstOrDefault(id => this.repository.Value.GetCachedModelById<ITradeModel>(id) != null);
            if (functionId == null || tradeId == null)
            {
                return null;
            }

            var conflictingAssociation = this.obvobexSnapshot.Value
                .Where(assoc => assoc.Uaid == newGdsAssociation.Uaid && assoc.LinkedIds.Contains(functionId))
                .Where(assoc => assoc.LinkedIds.Any(id => id != functionId && id != tradeId))
                .FirstOrDefault(assoc => !this.lastCommissioningSnapshot.Value.Contains(assoc));

            return conflictingAssociation == null ? null : new AssociationConflict { GdsAssociation = newGdsAssociation, ObvobexAssociation = conflictingAssociation };
        }
    }
}
