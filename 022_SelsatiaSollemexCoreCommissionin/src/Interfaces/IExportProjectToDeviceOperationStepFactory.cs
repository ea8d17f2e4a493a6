/*
 * Creates, with no arguments, the export-project-to-device operation step.
 */
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IExportProjectToDeviceOperationStepFactory
    {
        IStep Create();
    }
}
