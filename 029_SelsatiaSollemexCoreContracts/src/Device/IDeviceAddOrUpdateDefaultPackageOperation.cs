/*
 * A boolean check on a device package paired with an action on that package against a repository;
 * only the action needs the repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceAddOrUpdateDefaultPackageOperation
    {
        bool CanExecute(IPackageDeviceModel devicePackage);

        void Execute(IPackageDeviceModel devicePackage,  IRepository repository);
    }
}
