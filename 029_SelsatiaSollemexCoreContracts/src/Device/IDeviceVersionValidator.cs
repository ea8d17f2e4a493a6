/*
 * Version validation with overloads for package information and for device info, each returning a
 * boolean.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceVersionValidator
    {
        bool Validate(IPackageInformation device);

        bool Validate(IDeviceInfo device);
    }
}
