/*
 * Contract that returns a yes/no verdict on a set of package versions.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device.Capability
{
    public interface IDeviceCapabilityValidator
    {
        bool Validate(IPackageVersionsModel versions);
    }
}
