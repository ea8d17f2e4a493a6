/*
 * Carries one cross-device feature match as plain settable data: its feature type URN, featured
 * channel, supported feature, parameter sets and hosting device.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SyriTro.Models
{
    public class CrossDeviceFeatureResult : ICrossDeviceFeatureResult
    {
        public string FeatureTypeUrn { get; set; }

        public IPackageFeaturedChannel Channel { get; set; }

        public IPackageSupportedFeature SupportedFeature { get; set; }

        public IPackageParameterSetsModel ParameterSets { get; set; }

        public IPhysicalDeviceModel HostingDevice { get; set; }
    }
}
