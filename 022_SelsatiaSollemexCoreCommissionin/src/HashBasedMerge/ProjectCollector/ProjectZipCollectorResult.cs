/*
 * Holds the parsed device, service and last-commissioning project entries collected for one
 * device.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector
{
    internal class ProjectZipCollectorResult : IProjectZipCollectorResult
    {
        public IEntries FromDevice { get; set; }

        public IEntries FromService { get; set; }

        public IEntries LastCommissioning { get; set; }

        /// <summary>
        /// Depends only on the device entries, so null service or snapshot entries still count as
        /// having a project.
        /// </summary>
        public bool HasProject => FromDevice != null;
    }
}
