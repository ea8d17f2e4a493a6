using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Timers;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.NetworkAdapter;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models.NetworkAdapter
{
    /// <summary>
    /// Lists the IPv4 addresses of the interfaces that are not down; while polling runs, it compares
    /// the listing each time and reports the adapters that came and went.
    /// </summary>
    public class NetworkAdapterProvider : INetworkAdapterProvider
    {
        private const double PollingInterval = 5000;

        private readonly INetworkInterface networkInterface;
        private readonly object adaptersLock = new object();
        private List<INetworkAdapter> adapters;
        private Timer timer;

        public NetworkAdapterProvider(INetworkInterface networkInterface)
        {
            this.networkInterface = networkInterface;
        }

        public event Action<INetworkAdapter> AddEvent;

        public event Action<INetworkAdapter> RemoveEvent;

        public IEnumerable<INetworkAdapter> Adapters
        {
            get
            {
                lock (this.adaptersLock)
                {
                    return (this.adapters ?? (this.adapters = this.ReadAdapters())).ToList();
                }
            }
        }

        /// <summary>
        /// Without a timer, one with a 5 s interval is made.
        /// </summary>
        public void StartAdapterPolling(Timer pollingTimer = null)
        {
            this.timer = pollingTimer ?? new Timer(PollingInterval);
            this.timer.Elapsed += (sender, args) => this.Poll();
            this.timer.Start();
        }

        public void Dispose()
        {
            this.timer?.Dispose();
        }

        private void Poll()
        {
            List<INetworkAdapter> added, removed;
            lock (this.adaptersLock)
            {
                var previous = this.adapters ?? new List<INetworkAdapter>();
                this.adapters = this.ReadAdapters();
                added = this.adapters.Where(a => !previous.Any(p => IsSame(a, p))).ToList();
                removed = previous.Where(p => !this.adapters.Any(a => IsSame(a, p))).ToList();
            }

            removed.ForEach(a => this.RemoveEvent?.Invoke(a));
            added.ForEach(a => this.AddEvent?.Invoke(a));
        }

        private static bool IsSame(INetworkAdapter a, INetworkAdapter b)
        {
            return a.Name == b.Name && a.Index == b.Index && a.AddressV4.Equals(b.AddressV4);
        }

        private List<INetworkAdapter> ReadAdapters()
        {
            return this.networkInterface.GetAllNetworkInterfaces()
                .Where(ni => ni.OperationalStatus != OperationalStatus.Down && ni.Supports(NetworkInterfaceComponent.IPv4))
                .SelectMany(ni => ni.GetIPProperties().UnicastAddresses
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                    .Select(a => (INetworkAdapter)new NetworkAdapter(a.Address, ni.Name, ni.SupportsMulticast, ni.GetIPProperties().GetIPv4Properties().Index)))
                .ToList();
        }
    }
}
