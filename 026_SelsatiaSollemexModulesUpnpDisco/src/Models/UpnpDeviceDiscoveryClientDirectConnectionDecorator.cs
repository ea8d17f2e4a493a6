/*
 * Wraps another UPnP discovery client and adds a fallback for targeted searches. SendSearch starts
 * a five-second timer. If the wrapped client reports no device at the requested address before the
 * timer fires, the manual SSDP adapter is asked to discover that address directly. The timer, the
 * requested address and the found flag are shared by SendSearch, the timer callback and the
 * discovery handler, and each new search resets them. Results from the manual adapter reach
 * subscribers only after Start has hooked the adapter.
 */
namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Timers;
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;
    using ITimer = Selsatia.Sollemex.Universal.Interfaces.ITimer;

    /// <summary>
    /// This class tries a direct connection to the device if a searched ip has not found a device after 5 seconds.
    /// </summary>
    internal class UpnpDeviceDiscoveryClientDirectConnectionDecorator : IUpnpDeviceDiscoveryClient
    {
        /// <summary>
        /// The wrapped client; lifecycle calls, searches and adapter addresses are all forwarded to
        /// it.
        /// </summary>
        private readonly IUpnpDeviceDiscoveryClient upnpDeviceDiscoveryClient;

        private readonly IManualSsdpAdapter manualSsdpAdapter;
        private readonly IDeviceDiscoveryEventArgsFactory deviceDiscoveryEventArgsFactory;
        /// <summary>
        /// Factory for a fresh timer; each search builds a new timer instead of reusing the old
        /// one.
        /// </summary>
        private Func<ITimer> createTimer;
        private ITimer timer;
        private IPAddress requestedIp;
        /// <summary>
        /// Set when the wrapped client reports the requested address, which stops the direct
        /// connection from running when the timer fires.
        /// </summary>
        private bool foundDevice;

        public UpnpDeviceDiscoveryClientDirectConnectionDecorator(IUpnpDeviceDiscoveryClient decoratedDiscoveryClient, IManualSsdpAdapter manualSsdpAdapter,
            IDeviceDiscoveryEventArgsFactory deviceDiscoveryEventArgsFactory, Func<ITimer> createTimer)
        {
            this.createTimer = createTimer;
            this.deviceDiscoveryEventArgsFactory = deviceDiscoveryEventArgsFactory;
            this.manualSsdpAdapter = manualSsdpAdapter;
            this.upnpDeviceDiscoveryClient = decoratedDiscoveryClient;
        }

        /// <summary>
        /// Each subscriber is attached both to the wrapped client and to the private event, so it
        /// receives normal SSDP results and fallback results alike; removal detaches it from both.
        /// </summary>
        event EventHandler<IDeviceDiscoveryEventArgs> IDeviceDiscoveryClient.DiscoveryNotificationEvent
        {
            add
            {
                this.upnpDeviceDiscoveryClient.DiscoveryNotificationEvent += value;
                this.DiscoveryNotificationEvent += value;
            }
            remove
            {
                this.upnpDeviceDiscoveryClient.DiscoveryNotificationEvent -= value;
                this.DiscoveryNotificationEvent -= value;
            }
        }

        private event EventHandler<IDeviceDiscoveryEventArgs> DiscoveryNotificationEvent;

        public IEnumerable<IPAddress> NetworkadapterAddresses => this.upnpDeviceDiscoveryClient.NetworkadapterAddresses;

        public bool Started => this.upnpDeviceDiscoveryClient.Started;

        public void Dispose()
        {
            this.upnpDeviceDiscoveryClient.Dispose();
        }

        public void Start()
        {
            this.upnpDeviceDiscoveryClient.Start();
            // Subscribed after the wrapped client starts, so fallback results are forwarded only
            // between Start and Stop.
            this.manualSsdpAdapter.SsdpEvent += this.OnDeviceDiscovered;
        }

        public void Stop()
        {
            this.upnpDeviceDiscoveryClient.Stop();
            this.manualSsdpAdapter.SsdpEvent -= this.OnDeviceDiscovered;
        }

        public void SendSearch(IPAddress address = null)
        {
            this.foundDevice = false;
            this.requestedIp = address;
            // Listens to the wrapped client only until the requested address turns up or the
            // fallback runs; both paths unsubscribe.
            this.upnpDeviceDiscoveryClient.DiscoveryNotificationEvent += OnDiscoveryEvent;
            this.upnpDeviceDiscoveryClient.SendSearch(address);
            this.StartTimer();
        }

        private void StartTimer()
        {
            // The previous search's timer is stopped and disposed, so only the newest search can
            // trigger a fallback.
            if (this.timer != null)
            {
                this.StopSsdpTimer();
            }

            this.timer = this.createTimer();
            // Five seconds gives an interval of 5000 ms.
            this.timer.Interval = TimeSpan.FromSeconds(5).TotalMilliseconds;
            this.timer.Enabled = true;
            this.timer.Elapsed += this.OnWaitForSsdpResponseElapsed;
            this.timer.Start();
        }

        private void OnWaitForSsdpResponseElapsed(object sender, ElapsedEventArgs e)
        {
            // If the device was already found, nothing happens here, because the discovery handler
            // has already stopped the timer.
            if (!this.foundDevice)
            {
                (sender as IDisposable)?.Dispose();
                this.StopSsdpTimer();
                this.TryDirectConnect();
            }
        }

        private void TryDirectConnect()
        {
            this.manualSsdpAdapter.Discover(this.requestedIp);
            this.upnpDeviceDiscoveryClient.DiscoveryNotificationEvent -= this.OnDiscoveryEvent;
        }

        private void StopSsdpTimer()
        {
            this.timer.Stop();
            this.timer.Dispose();
            this.timer.Elapsed -= this.OnWaitForSsdpResponseElapsed;
        }

        private void OnDiscoveryEvent(object sender, IDeviceDiscoveryEventArgs e)
        {
            // IPAddress.Equals compares by value, so events for other addresses leave the timer
            // running.
            if (e.Device.Address.Equals(this.requestedIp))
            {
                this.StopSsdpTimer();
                this.foundDevice = true;
                this.upnpDeviceDiscoveryClient.DiscoveryNotificationEvent -= this.OnDiscoveryEvent;
            }
        }

        private void OnDeviceDiscovered(object arg1, ISsdpEventArgs arg2)
        {
            // Fallback results are turned into the same event args type as normal discoveries
            // before they are raised.
            var args = this.deviceDiscoveryEventArgsFactory.Create(arg2);
            this.DiscoveryNotificationEvent?.Invoke(this, args);
        }
    }
}
