/*
 * Decides whether a device's usage statistics may be forwarded. It looks the device up in the
 * discovered device collection and asks the feature service whether UsageStatisticsForwarding is
 * available for it.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.UsageStatistics.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;

namespace Selsatia.Sollemex.Core.UsageStatistics
{
    internal class UsageStatisticsFeature : IUsageStatisticsFeature
    {
        private readonly IFeatureService _featureService;
        private readonly IDiscoveredDeviceCollection _discoveredDevices;

        public UsageStatisticsFeature(IFeatureService featureService, IDiscoveredDeviceCollection discoveredDevices)
        {
            _featureService = featureService;
            _discoveredDevices = discoveredDevices;
        }

        public Task<bool> ShouldForwardUsageStatistics(string deviceId)
        {
            var discoveredDeviceModel = GetDiscoveredDeviceModel(deviceId);
            // The answer comes asynchronously from the feature service; this method only passes
            // its task on.
            return _featureService.IsFeatureAvailable(discoveredDeviceModel, FeatureEnum.UsageStatisticsForwarding);
        }

        private IDiscoveredDeviceModel GetDiscoveredDeviceModel(string deviceId)
        {
            // The collection is indexed by the same id string the caller passes, such as a
            // connection's DeviceId.
            return _discoveredDevices[deviceId];
        }
    }
}
