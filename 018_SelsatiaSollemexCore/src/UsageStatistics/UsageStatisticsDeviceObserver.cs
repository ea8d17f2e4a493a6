/*
 * Turns a discovered device into a watch on its pooled connection. Observe looks up the connection
 * by device Uid and subscribes to changes of IsReadable. Whenever the handler finds the connection
 * readable, it asks the usage statistics service to send for that device. The returned IDisposable
 * is the subscription handle, which UsageStatisticsDeviceCollectionObserver keeps.
 */
using System;
using log4net;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.UsageStatistics.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.UsageStatistics
{
    internal class UsageStatisticsDeviceObserver :
        IUsageStatisticsDeviceObserver,
        IWeakEventListenerHost
    {
        private readonly IStatefulConnectionPool _pool;
        private readonly IUsageStatisticsService _usageStatisticsService;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UsageStatisticsDeviceObserver));

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public UsageStatisticsDeviceObserver(IStatefulConnectionPool pool, IUsageStatisticsService usageStatisticsService)
        {
            _pool = pool;
            _usageStatisticsService = usageStatisticsService;
        }

        public IDisposable Observe(IDiscoveredDeviceModel discoveredDeviceModel)
        {
            // The connection is fetched once here, so the subscription stays bound to that
            // connection object.
            return PropertyObserverFactory.CreateStatic(GetConnection(discoveredDeviceModel), nameof(IStatefulDeviceConnection.IsReadable), OnConnectionStateChanged, true);
        }

        private void OnConnectionStateChanged(IStatefulDeviceConnection connection)
        {
            // A change to not readable does nothing. Each time the handler runs with IsReadable
            // true, a new delivery is started.
            if (connection.IsReadable)
            {
                Log.Debug($"Device {connection} is getting readable. Initiating usage statistics delivery");
                // The returned task is not awaited, so this handler returns before delivery
                // finishes.
                _usageStatisticsService.Send(connection.DeviceId);
            }
        }

        private IStatefulDeviceConnection GetConnection(IDiscoveredDeviceModel discoveredDeviceModel)
        {
            return _pool.GetConnection(discoveredDeviceModel.Uid);
        }
    }
}
