/*
 * Package resolver that can also look up a device by device type and short version.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IPackageLocalizationResolver : IPackageResolverBase
    {
        IPackageDeviceModel GetDevice(string deviceType, string deviceVersionShort);
    }

}
