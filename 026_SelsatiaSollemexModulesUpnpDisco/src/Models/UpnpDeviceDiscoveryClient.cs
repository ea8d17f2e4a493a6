namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;
    using Selsatia.Sollemex.Modules.UpnpDiscovery.Extensions;
    using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces;
    using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.NetworkAdapter;
    using Selsatia.Sollemex.Universal.Logging;

    /// <summary>
    /// SSDP discovery: one search client per local adapter (created and dropped as adapters come and
    /// go) and one listener for the announcements; every handled telegram is raised as a discovery
    /// event.
    /// </summary>
    public class UpnpDeviceDiscoveryClient : IUpnpDeviceDiscoveryClient
    {
        private const int DiscoverRequestCount = 3;
        private const int DiscoverRequestDelay = 1000;

        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(UpnpDeviceDiscoveryClient));

        private readonly INetworkAdapterProvider networkAdapterProvider;
        private readonly Func<IPAddress, IAdapterSsdpClient> createAdapterClient;
        private readonly ICyclicSsdpNotificationClient notificationClient;
        private readonly IDeviceDiscoveryEventArgsFactory deviceDiscoveryEventArgsFactory;
        private readonly Dictionary<IPAddress, IAdapterSsdpClient> adapterClients = new Dictionary<IPAddress, IAdapterSsdpClient>();
        private CancellationTokenSource searchCancellation = new CancellationTokenSource();

        public UpnpDeviceDiscoveryClient(INetworkAdapterProvider networkAdapterProvider, Func<IPAddress, IAdapterSsdpClient> createAdapterClient,
            ICyclicSsdpNotificationClient notificationClient, IDeviceDiscoveryEventArgsFactory deviceDiscoveryEventArgsFactory)
        {
            this.networkAdapterProvider = networkAdapterProvider;
            this.createAdapterClient = createAdapterClient;
            this.notificationClient = notificationClient;
            this.deviceDiscoveryEventArgsFactory = deviceDiscoveryEventArgsFactory;
        }

        public event EventHandler<IDeviceDiscoveryEventArgs> DiscoveryNotificationEvent;

        public IEnumerable<IPAddress> NetworkadapterAddresses
        {
            get
            {
                lock (this.adapterClients)
                {
                    return this.adapterClients.Keys.ToList();
                }
            }
        }

        public bool Started { get; private set; }

        /// <summary>
        /// A listener that cannot join the SSDP address is logged; the searches still run.
        /// </summary>
        public void Start()
        {
            if (this.Started)
                return;

            this.Started = true;
            this.searchCancellation = new CancellationTokenSource();
            this.notificationClient.SsdpEvent += this.OnSsdpEvent;
            try
            {
                this.notificationClient.Start();
            }
            catch (Exception e)
            {
                Log.Warn("SSDP listener not started", e);
            }

            foreach (var adapter in this.networkAdapterProvider.Adapters)
                this.AddAdapter(adapter);

            this.networkAdapterProvider.AddEvent += this.AddAdapter;
            this.networkAdapterProvider.RemoveEvent += this.RemoveAdapter;
            this.networkAdapterProvider.StartAdapterPolling();
        }

        public void Stop()
        {
            if (!this.Started)
                return;

            this.Started = false;
            this.searchCancellation.Cancel();
            this.networkAdapterProvider.AddEvent -= this.AddAdapter;
            this.networkAdapterProvider.RemoveEvent -= this.RemoveAdapter;
            foreach (var adapter in this.networkAdapterProvider.Adapters)
                this.RemoveAdapter(adapter);

            this.notificationClient.SsdpEvent -= this.OnSsdpEvent;
            this.notificationClient.Stop();
        }

        /// <summary>
        /// Without an address, every adapter searches the SSDP address a few times; with one, once at
        /// that address.
        /// </summary>
        public void SendSearch(IPAddress address = null)
        {
            List<IAdapterSsdpClient> clients;
            lock (this.adapterClients)
            {
                clients = this.adapterClients.Values.ToList();
            }

            foreach (var client in clients)
            {
                if (address == null)
                    _ = client.DiscoverAsync(DiscoverRequestCount, DiscoverRequestDelay, this.searchCancellation.Token);
                else
                    client.Discover(address);
            }
        }

        public void Dispose()
        {
            this.Stop();
            this.notificationClient.Dispose();
            this.networkAdapterProvider.Dispose();
        }

        private void AddAdapter(INetworkAdapter adapter)
        {
            IAdapterSsdpClient client;
            lock (this.adapterClients)
            {
                if (this.adapterClients.ContainsKey(adapter.AddressV4))
                    return;

                client = this.createAdapterClient(adapter.AddressV4);
                this.adapterClients.Add(adapter.AddressV4, client);
            }

            client.SsdpEvent += this.OnSsdpEvent;
            try
            {
                client.Start();
            }
            catch (Exception e)
            {
                Log.Warn("SSDP search client for " + adapter.AddressV4 + " not started", e);
            }
        }

        private void RemoveAdapter(INetworkAdapter adapter)
        {
            IAdapterSsdpClient client;
            lock (this.adapterClients)
            {
                if (!this.adapterClients.TryGetValue(adapter.AddressV4, out client))
                    return;

                this.adapterClients.Remove(adapter.AddressV4);
            }

            client.SsdpEvent -= this.OnSsdpEvent;
            client.Dispose();
        }

        private void OnSsdpEvent(object sender, ISsdpEventArgs args)
        {
            this.DiscoveryNotificationEvent?.Invoke(this, this.deviceDiscoveryEventArgsFactory.Create(args));
        }

        /// <summary>
        /// Builds the device model from the SSDP data and wraps it with the converted event type.
        /// </summary>
        public class DeviceDiscoveryEventArgsFactory : DeviceDiscoveryClientBase, IDeviceDiscoveryEventArgsFactory
        {
            private readonly IDiscoveredDeviceModelFactory discoveredDeviceModelFactory;
            private readonly Func<EventType, IDiscoveredDeviceModel, IDeviceDiscoveryEventArgs> createEventArgs;

            public DeviceDiscoveryEventArgsFactory(IDiscoveredDeviceModelFactory discoveredDeviceModelFactory,
                Func<EventType, IDiscoveredDeviceModel, IDeviceDiscoveryEventArgs> createEventArgs)
            {
                this.discoveredDeviceModelFactory = discoveredDeviceModelFactory;
                this.createEventArgs = createEventArgs;
            }

            public IDeviceDiscoveryEventArgs Create(ISsdpEventArgs ssdpEventArgs)
            {
                return this.createEventArgs(this.ConvertEventType(ssdpEventArgs.EventType), this.discoveredDeviceModelFactory.Create(ssdpEventArgs));
            }
        }
    }
}
