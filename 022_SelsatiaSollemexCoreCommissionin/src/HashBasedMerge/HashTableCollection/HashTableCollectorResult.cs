using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection
{
    /// <summary>
    /// Holds the three hash tables and the project zips they were built from for one device.
    /// </summary>
    internal class HashTableCollectorResult : IHashTableCollectorResult
    {
        public IEntries CurrentObvobexProjectZip { get; set; }

        public IEntries RunningDeviceProjectZip { get; set; }

        /// <summary>
        /// A missing running device project marks a legacy project, so HasProject and
        /// IsLegacyProject are always opposites.
        /// </summary>
        public bool HasProject => RunningDeviceProjectZip != null;

        public bool IsLegacyProject => RunningDeviceProjectZip == null;

        public IPhysicalDeviceModel PhysicalDevice { get; set; }

        public IHashTable GetLastCommissioningHash { get; set; }

        public IHashTable GetRunningDeviceProjectHash { get; set; }

        public IHashTable GetCurrentObvobexProjectHash { get; set; }

        /// <summary>
        /// Snapshot of the current running locs bevor commissioning
        /// </summary>
        public ILocationChildren GetRunningDeviceSortingSnapshot { get; set; }

        /// <summary>
        /// Snapshot of the loc order in the obvobex db.
        /// Is null when first commissioning
        /// </summary>
        public ILocationChildren GetLastCommissioningSortingSnapshot { get; set; }

        /// <summary>
        /// Returns true if the service has not commissioned this.
        /// </summary>
        public bool FirstTimeCommissioning => GetLastCommissioningHash == null;
    }
}
