/*
 * Carries a project validation outcome: whether the project is full, and the id, name, IP and MAC
 * address of the Visu master device.
 */
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Commissioning.Services
{
    public class ProjectValidationResult : IProjectValidationResult
    {
        public ProjectValidationResult() { }

        /// <summary>
        /// Only this assembly can set the values.
        /// </summary>
        public bool IsFullProject { get; internal set; }

        public string VisuMasterDeviceId { get; internal set; }

        public string VisuMasterDeviceName { get; internal set; }

        public string VisuMasterDeviceIpAddress { get; internal set; }

        public string VisuMasterDeviceMacAddress { get; internal set; }
    }
}
