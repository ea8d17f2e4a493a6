/*
 * Result of validating a project: whether it is complete, plus the identity and network details of
 * one master device.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    public interface IProjectValidationResult
    {
        bool IsFullProject { get; }

        string VisuMasterDeviceId { get; }

        string VisuMasterDeviceName { get; }

        string VisuMasterDeviceIpAddress { get; }

        string VisuMasterDeviceMacAddress { get; }
    }
}
