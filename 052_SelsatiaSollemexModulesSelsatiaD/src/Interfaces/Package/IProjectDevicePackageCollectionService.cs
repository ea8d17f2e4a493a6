/*
 * Holds an observable list of mappings that link a package id to a package device model and a file
 * model. It also removes project packages from a repository, given either the devices to keep or
 * the packages to keep.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IProjectDevicePackageCollectionService
    {
        IObservableCollection<IProjectDevicePackageFileMapping> PackageFileMappings { get; }
        void RemoveUnnecessaryProjectPackages(IRepository repository, params IPhysicalDeviceModel[] keptDevices);
        void RemoveUnnecessaryProjectPackages(IRepository repository, params IPackageDeviceModel[] keptPackages);
    }
}
