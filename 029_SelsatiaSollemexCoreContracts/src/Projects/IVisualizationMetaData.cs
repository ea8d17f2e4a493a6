/*
 * Visualization data that IProjectStreamingService.GetVisualizationMetaData reads from a project
 * stream: the project kind plus the master device's identity and addresses.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    public interface IVisualizationMetaData
    {
        bool IsFullFledgedProject { get; }

        string VisuMasterDeviceId { get; }

        string VisuMasterDeviceName { get; }

        string VisuMasterDeviceIpAddress { get; }

        string VisuMasterDeviceMacAddress { get; }
    }
}
