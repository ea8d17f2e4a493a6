/*
 * Adds awaitable discovery helpers to a device discovery manager. Each overload narrows down to
 * the one that takes a predicate and a timeout. That method subscribes a promise to the manager's
 * discovered event and blocks a worker thread until a matching event arrives or the timeout
 * passes. It then always unsubscribes. The MAC-based overloads build the predicate and return only
 * the device from the matching event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces.Discovery;
using Selsatia.Sollemex.Core.Interfaces.Discovery.Device;
using Selsatia.Sollemex.Universal.Interfaces.Promisses;
using Selsatia.Sollemex.Universal.Promisses;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Discovery
{
    public static class DeviceDiscoveryManagerVisitor
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DeviceDiscoveryManagerVisitor));

        public static Task<DeviceDiscoveryEventArgs> DiscoverAsync(
            this IDeviceDiscoveryManager manager, Predicate<DeviceDiscoveryEventArgs> predicate)
        {
            // Waits up to two minutes.
            return DiscoverAsync(manager, predicate, TimeSpan.FromMinutes(2));
        }

        public static Task<IDiscoveredDeviceModel> DiscoverDeviceAsync(
            this IDeviceDiscoveryManager manager, string macAddress)
        {
            // Waits up to four minutes, longer than the predicate-only default.
            return DiscoverDeviceAsync(manager, macAddress, TimeSpan.FromMinutes(4));
        }

        public static async Task<IDiscoveredDeviceModel> DiscoverDeviceAsync(
            this IDeviceDiscoveryManager manager, string macAddress,
            TimeSpan timeout)
        {
            // Both MAC addresses are upper-cased, so "aa:bb" matches "AA:BB". The device must also
            // pass IsDeviceHealthy, and any event other than ByeBye is accepted.
            var discoveryArgs = await DiscoverAsync(manager,
                args => args.Device.MacAddress.ToUpperInvariant() == macAddress.ToUpperInvariant() &&
                        (args.Device.IsDeviceHealthy()) &&
                        args.EventType != EventType.ByeBye, timeout);
            return discoveryArgs.Device;
        }

        public static async Task<IDiscoveredDeviceModel> DiscoverDeviceAsync(
            this IDeviceDiscoveryManager manager, string macAddress,
            EventType ssdpEventType, TimeSpan timeout)
        {
            // Unlike the overload above, only the exact event type the caller passes is accepted.
            DeviceDiscoveryEventArgs discoveryArgs = await DiscoverAsync(manager,
                args => args.Device.MacAddress.ToUpperInvariant() == macAddress.ToUpperInvariant() &&
                        args.Device.IsDeviceHealthy() &&
                        args.EventType == ssdpEventType, timeout);
            return discoveryArgs.Device;
        }

        public static Task<DeviceDiscoveryEventArgs> DiscoverAsync(
            this IDeviceDiscoveryManager manager, Predicate<DeviceDiscoveryEventArgs> predicate, TimeSpan timeout)
        {
            // The wait blocks inside Task.Run, so a thread-pool thread stays occupied for up to
            // the full timeout.
            return Task.Run(() =>
            {
                var correlationId = Guid.NewGuid();
                Log.Debug($"Starting async device discovery (Correlation id={correlationId})");
                IPromise<DeviceDiscoveryEventArgs> onDiscovered = new Promise<DeviceDiscoveryEventArgs>();
                // Subscribing before the predicate is attached means every event raised from here
                // on reaches the promise.
                manager.DeviceDiscoveredHandledEvent += onDiscovered.OnEvent;

                try
                {
                    var manualReset = new ManualResetEvent(false);
                    DeviceDiscoveryEventArgs eventArgs = null;
                    // The callback stores the matching event args and releases the wait below.
                    onDiscovered.When(predicate)
                                .Then((s, args) =>
                                      {
                                          eventArgs = args;
                                          manualReset.Set();
                                      });
                    // On timeout a plain Exception is thrown, which faults the returned task for
                    // the awaiting caller.
                    if (!manualReset.WaitOne(timeout))
                    {
                        Log.Error("Timeout occured in discovery");
                        throw new Exception(string.Format("Timeout occured in discovery [Timeout={0}]", timeout));
                    }
                    return eventArgs;
                }
                finally
                {
                    // Runs on both success and timeout, so the manager never keeps a handler from
                    // a finished discovery.
                    manager.DeviceDiscoveredHandledEvent -= onDiscovered.OnEvent;
                    Log.Debug($"Async device discovery completed (Correlation id={correlationId})");
                }
            });
        }
    }
}
