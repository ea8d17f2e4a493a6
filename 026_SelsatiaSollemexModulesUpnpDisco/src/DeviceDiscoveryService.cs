/*
 * Starts device discovery through every registered discovery client. Discover() runs three passes
 * in a fixed order: addresses held by the firmware update service, then paired devices whose
 * connection is offline, then one search with a null address. The two targeted passes go through
 * Discover(IPAddress), which hands the same address to each client. The device collection and the
 * connection pool are only read here, to pick which addresses to search.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Universal.Extensions;
using System.Collections.Generic;
using System.Net;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery
{
    public class DeviceDiscoveryService : IDeviceDiscoveryService
    {
        private readonly IEnumerable<IDeviceDiscoveryClient> discoveryClients;
        private readonly System.Lazy<IFirmwareUpdateService> firmwareUpdateServiceLazy;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IStatefulConnectionPool statefulConnectionPool;

        public DeviceDiscoveryService(IEnumerable<IDeviceDiscoveryClient> discoveryClients, System.Lazy<IFirmwareUpdateService> firmwareUpdateServiceLazy, IDevicesCollectionProvider devicesCollectionProvider, IStatefulConnectionPool connectionPool)
        {
            this.statefulConnectionPool = connectionPool;
            this.discoveryClients = discoveryClients;
            this.firmwareUpdateServiceLazy = firmwareUpdateServiceLazy;
            this.devicesCollectionProvider = devicesCollectionProvider;
        }

        public void Discover()
        {
            RediscoverDevices();
            DiscoverPairedDevices();
            DiscoverDevices();
        }

        public void Discover(IPAddress address)
        {
            // Each client receives the address as given, including the null that DiscoverDevices
            // passes.
            discoveryClients.Foreach(c => c.SendSearch(address));
        }

        public void DiscoverPairedDevices()
        {
            // Each address is parsed with IPAddress.Parse, which throws on a string that is not an
            // address. Because ToArray collects every address first, a parse failure stops the
            // pass before any search is sent. Devices with a null IpConfiguration or a blank
            // address are filtered out first.
            devicesCollectionProvider
                .GetPhysicalDevicesBy(pd => EligibleForDiscoverAndConnect(pd.DeviceId))
                .Where(device => !string.IsNullOrWhiteSpace(device.IpConfiguration?.IpAddress))
                .Select(device => IPAddress.Parse(device.IpConfiguration.IpAddress))
                .ToArray()
                .ForEach(Discover);
        }

        private bool EligibleForDiscoverAndConnect(string deviceId)
        {
            // The && short-circuits, so the connection pool is only queried for devices with a
            // non-empty id.
            return IsPaired(deviceId) 
                   && DeviceConnectionStateSemantic
                       .GetIsOffline
                       .Invoke(this.statefulConnectionPool.GetConnection(deviceId).State);
        }

        private static bool IsPaired(string deviceId)
        {
            // A whitespace-only id still counts as paired, because only null or empty is rejected.
            return !string.IsNullOrEmpty(deviceId);
        }

        private void RediscoverDevices()
        {
            // Reading Value creates the firmware update service on first use, not when this
            // service is constructed.
            this.firmwareUpdateServiceLazy.Value.Items
                .Select(item => item.IpAddress)
                .ToArray()
                .ForEach(Discover);
        }

        private void DiscoverDevices()
        {
            discoveryClients.Foreach(c => c.SendSearch(null));
        }
    }
}
