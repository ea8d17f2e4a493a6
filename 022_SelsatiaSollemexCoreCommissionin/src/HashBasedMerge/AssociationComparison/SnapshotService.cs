namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using Selsatia.Sollemex.Core.Contracts.Commissioning;

    /// <summary>
    /// Snapshot service.
    /// </summary>
    internal class SnapshotService : IAssociationSnapshotService
    {
        /// <inheritdoc />
        public ISnapshot GdsSnapshot { get; internal set; }

        /// <inheritdoc />
        public ISnapshot ObvobexSnapshot { get; internal set; }

        /// <inheritdoc />
        public ISnapshot LastCommissioningSnapshot { get; internal set; }
    }
}
