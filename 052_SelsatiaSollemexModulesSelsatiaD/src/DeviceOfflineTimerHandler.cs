/*
 * Starts a timed offline check for a device that is searching for discovery. It marks the paired
 * commissioning model as searching and starts a timer. When the interval elapses, if the device is
 * still searching, both models are set offline and no longer searching. The timer is then stopped,
 * TimerFinished is raised and the timer is disposed, so each Assign call fires at most once.
 */
using System.Timers;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice
{
    public class DeviceOfflineTimerHandler : IDeviceOfflineTimerHandler
    {
        public event ElapsedEventHandler TimerFinished;
        private readonly int timeout;

        /// <summary>
        /// The default is 180 * 1000 ms, which is three minutes.
        /// </summary>
        public DeviceOfflineTimerHandler(int timeout = 180 * 1000)
        {
            this.timeout = timeout;
        }

        public void Assign(IDeviceModel device, IDeviceModel commissioningItemModel)
        {
            // Only a device already searching gets a timer; otherwise neither model is touched.
            if (!device.IsSearchingForDiscovery)
            {
                return;
            }

            commissioningItemModel.IsSearchingForDiscovery = true;

            var offlineTimer = new Timer { Interval = timeout };
            offlineTimer.Elapsed += (sender, eventArgs) =>
            {
                // Only the device's flag decides; if discovery cleared it before the timer
                // elapsed, neither model is marked offline.
                if (device.IsSearchingForDiscovery)
                {
                    commissioningItemModel.IsOffline = true;
                    device.IsOffline = true;
                    commissioningItemModel.IsSearchingForDiscovery = false;
                    device.IsSearchingForDiscovery = false;
                }

                offlineTimer.Stop();

                if (TimerFinished != null)
                {
                    TimerFinished(sender, eventArgs);
                }

                offlineTimer.Dispose();
            };
            offlineTimer.Start();
        }
    }
}
