using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate
{
    /// <summary>
    /// Outcome of creating a project from a device's bus configuration; Code 0 is success.
    /// </summary>
    public interface IConfigurationToProjectResult
    {
        int Code { get; }

        string Message { get; }

        IProjectModel Content { get; }

        IResultDetails ResultDetails { get; }
    }
}
