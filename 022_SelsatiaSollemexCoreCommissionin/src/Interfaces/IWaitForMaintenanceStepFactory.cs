/*
 * Creates the wait-for-maintenance step from a step that yields the target device package.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IWaitForMaintenanceStepFactory
    {
        IStep Create(IStep<IPackageDeviceModel> targetDevicePackage);
    }
}
