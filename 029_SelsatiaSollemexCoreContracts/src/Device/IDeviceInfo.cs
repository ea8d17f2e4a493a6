/*
 * Device description combining the product, package-data and named-entity contracts with a
 * settable hardware version and system type.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceInfo : IProduct, IPackageData, INamedEntity
    {
        string HardwareVersion { get; set; }

        SystemTypeEnum SystemType { get; set; }
    }
}
