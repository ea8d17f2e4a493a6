/*
 * Begins observing a discovered device and returns an IDisposable handle.
 */
using Selsatia.Sollemex.Core.Contracts.Discovery;
using System;
namespace Selsatia.Sollemex.Core.UsageStatistics.Interfaces
{
    internal interface IUsageStatisticsDeviceObserver
    {
        IDisposable Observe(IDiscoveredDeviceModel discoveredDeviceModel);
    }
}
