/*
 * Creates a step whose Result is the package device model.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IGetFirmwareStepFactory
    {
        IStep<IPackageDeviceModel> Create();
    }
}
