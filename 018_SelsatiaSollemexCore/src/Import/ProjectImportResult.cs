/*
 * Carries the outcome of one project import: the project id, the per-device update results, an
 * optional exception, the warnings and a cancel flag. Canceled is false unless given. Exception
 * stays publicly settable and Warnings is settable inside the assembly after construction.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Import
{
    /// <summary>
    /// class that is used as an import result
    /// </summary>
    public class ProjectImportResult : IProjectImportResult
    {
        public ProjectImportResult(string projectId, IEnumerable<IDeviceUpdateResult> deviceUpdateResult, ProjectImportException ex,
            IEnumerable<string> warnings, bool canceled = false)
        {
            ProjectId = projectId;
            DeviceUpdateResult = deviceUpdateResult;
            Exception = ex;
            Canceled = canceled;
            Warnings = warnings;
        }

        public string ProjectId { get; }

        public IEnumerable<IDeviceUpdateResult> DeviceUpdateResult { get; }

        public Exception Exception { get; set; }

        public IEnumerable<string> Warnings { get; internal set; }

        public bool Canceled { get; }
    }
}
