/*
 * Carries the visualization-master details read from a project. Setters are internal, and for a
 * full-fledged project ProjectFilter leaves the device fields null.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Services
{
    using Contracts.Projects;

    public class VisualizationMetaData : IVisualizationMetaData
    {
        public bool IsFullFledgedProject { get; internal set; }

        public string VisuMasterDeviceId { get; internal set; }

        public string VisuMasterDeviceName { get; internal set; }

        public string VisuMasterDeviceIpAddress { get; internal set; }

        public string VisuMasterDeviceMacAddress { get; internal set; }
    }
}
