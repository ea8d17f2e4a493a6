/*
 * Result of a project import: the project id, the results of the device updates, a settable
 * exception, and a flag for whether scenes were involved.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Projects.Operations
{
    public interface IProjectImportResult
    {
        string ProjectId { get; }
        IEnumerable<IDeviceUpdateResult> DeviceUpdateResult { get; }
        Exception Exception { get; set; }
        bool ScenesInvolved { get; set; }
    }
}
