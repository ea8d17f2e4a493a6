/*
 * Creates the firmware update step from a step that yields the target device package.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IFirmwareUpdateStepFactory
    {
        IStep Create(IStep<IPackageDeviceModel> targetDevicePackage);
    }
}
