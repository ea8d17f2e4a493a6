/*
 * Resolves package definitions against the available device package collection passed to the
 * resolver base. InitializeOriginAsync starts that collection's initialization by casting Packages
 * back to the type the constructor received.
 */
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package
{
    public class PackageDefinitionResolver : PackageResolverBase, IPackageDefinitionResolver
    {
        public PackageDefinitionResolver(IAvailableDevicePackageCollection packages) : base(packages)
        {
        }

        public Task InitializeOriginAsync()
        {
            return ((IAvailableDevicePackageCollection)this.Packages).InitializeAsync();
        }
    }
}
