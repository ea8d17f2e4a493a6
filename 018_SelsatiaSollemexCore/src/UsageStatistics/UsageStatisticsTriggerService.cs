/*
 * Starts usage statistics delivery at the end of device setup. It fires after commissioning for
 * devices without a configurable channel, and after configuration for any device. Both paths call
 * the service's Send without awaiting it, so the trigger returns before delivery finishes.
 */
using log4net;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using IResult = Selsatia.Sollemex.Core.Contracts.Commissioning.IResult;
using Selsatia.Sollemex.Core.Contracts.UsageStatistics;
using Selsatia.Sollemex.Core.UsageStatistics.Interfaces;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.UsageStatistics
{
    internal class UsageStatisticsTriggerService : IUsageStatisticsTriggerService
    {
        private readonly IConfigurableChannelProvider _configurableChannelProvider;
        private readonly IUsageStatisticsService _usageStatisticsService;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UsageStatisticsTriggerService));

        public UsageStatisticsTriggerService(IConfigurableChannelProvider configurableChannelProvider, IUsageStatisticsService usageStatisticsService)
        {
            _configurableChannelProvider = configurableChannelProvider;
            _usageStatisticsService = usageStatisticsService;
        }

        public void TriggerFromCommissioningFinished(IResult commissioningResult, IPhysicalDeviceModel deviceModel)
        {
            // Only Success and INFO results qualify; any other status sends nothing.
            if (commissioningResult.Status.Equals(ResultLevel.Success) ||
                commissioningResult.Status.Equals(ResultLevel.INFO))
            {
                // A device with a configurable channel is skipped here.
                // TriggerFromConfigurationFinished sends for it and checks neither status nor
                // channel.
                if (!DeviceIsConfigurable(deviceModel))
                {
                    Log.Debug($"TriggerFromCommissioningFinished for device {deviceModel.DeviceId}");
                    _usageStatisticsService.Send(deviceModel.DeviceId);
                }
            }
        }

        public void TriggerFromConfigurationFinished(IPhysicalDeviceModel deviceModel)
        {
            Log.Debug($"TriggerFromConfigurationFinished for device {deviceModel.DeviceId}");
            _usageStatisticsService.Send(deviceModel.DeviceId);
        }

        private bool DeviceIsConfigurable(IPhysicalDeviceModel deviceModel)
        {
            // A device counts as configurable when the provider returns any non-null channel for
            // it.
            return _configurableChannelProvider.GetChannel(deviceModel) != null;
        }
    }
}
