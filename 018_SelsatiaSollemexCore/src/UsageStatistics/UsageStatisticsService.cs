/*
 * Delivers one device's usage statistics. Send takes the pooled connection and checks through
 * IUsageStatisticsFeature that forwarding is enabled. It then reads the statistics from the
 * device, copies the data into a memory stream and posts it with the metadata configuration
 * service manager. Each outcome is written to the debug or error log, and posting errors are
 * caught instead of failing the task.
 */
using System.Threading.Tasks;
using log4net;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.UsageStatistics.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.UsageStatistics
{
    internal class UsageStatisticsService : IUsageStatisticsService
    {
        private readonly IStatefulConnectionPool _pool;
        private readonly IMetadataConfigurationServiceManager _service;
        private readonly IUsageStatisticsFeature _usageStatisticsFeature;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UsageStatisticsService));

        public UsageStatisticsService(IStatefulConnectionPool pool, IMetadataConfigurationServiceManager service, IUsageStatisticsFeature usageStatisticsFeature)
        {
            _pool = pool;
            _service = service;
            _usageStatisticsFeature = usageStatisticsFeature;
        }

        public async Task Send(string deviceId)
        {
            // The connection is fetched before the feature check, so it is looked up even when
            // forwarding is off.
            var connection = GetConnection(deviceId);
            if (await UsageStatisticsForwardingEnabled(deviceId).ConfigureAwait(false))
            {
                // A null task from GetUsageStatistics is replaced by a completed null result. The
                // await then cannot throw, and the case falls through to the failure log below.
                var result = await (connection.GetUsageStatistics() ?? Task.FromResult<IApplicationCommandResult<IGdsApplicationEventForGetUsageStatistics>>(null)).ConfigureAwait(false);
                if (result != null && result.Success)
                {
                    try
                    {
                        Log.Debug($"PostUsageStatistics of device {deviceId}");
                        // The stream is disposed as soon as PostUsageStatistics returns.
                        using (var stream = result.Result.Data.ToMemoryStream())
                        {
                            _service.PostUsageStatistics(deviceId, stream);
                        }
                    }
                    catch (System.Exception exception)
                    {
                        // Only reading the data and posting are inside the try. Exceptions from
                        // the feature check or from GetUsageStatistics fault the returned task
                        // instead.
                        Log.Error($"PostUsageStatistics of device {deviceId} failed: {exception.Message}");
                    }
                }
                else
                {
                    Log.Debug($"Failed to get usage statistic from device {deviceId}");
                }
            }
            else
            {
                Log.Debug($"Skipping usage statistics delivery, because device {deviceId} does not have corresponding feature enum {FeatureEnum.UsageStatisticsForwarding}");
            }
        }

        private Task<bool> UsageStatisticsForwardingEnabled(string deviceId)
        {
            return _usageStatisticsFeature.ShouldForwardUsageStatistics(deviceId);
        }

        private IStatefulDeviceConnection GetConnection(string deviceId)
        {
            return _pool.GetConnection(deviceId);
        }
    }
}
