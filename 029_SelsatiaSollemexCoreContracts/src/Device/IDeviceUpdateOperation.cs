/*
 * Device update operation with two Update overloads, with and without an explicit repository, and
 * a CanUpdate check that takes device info rather than a physical device model.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceUpdateOperation
    {
        IDeviceUpdateResult Update(IPhysicalDeviceModel deviceToUpdate, IPackageDeviceModel catalogItem);

        IDeviceUpdateResult Update(IPhysicalDeviceModel deviceToUpdate, IPackageDeviceModel catalogItem,
            IRepository repository);

        bool CanUpdate(IDeviceInfo deviceToUpdate, IPackageDeviceModel catalogItem);
    }
}
