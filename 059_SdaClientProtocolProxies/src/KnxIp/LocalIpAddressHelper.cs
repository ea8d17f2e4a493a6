/*
 * Finds and caches this machine's local IP addresses in static fields shared by all callers.
 * GetLanIpAddress asks the OS which local address it would use to reach a probe address.
 * GetAllLocalAddresses collects the unicast addresses of every network interface. Each cache is
 * dropped after 5 seconds, so interface changes show up on a later call. IsLocalIp and
 * IsLocalAddress both test membership in the unfiltered address list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace SdaClientProtocolProxies.KnxIp
{
    public class LocalIpAddressHelper
    {
        private static DateTime _lastLocalIpUpdate = DateTime.MinValue;
        private static IPAddress _localIp;
        private static DateTime _lastLocalAddressesUpdate = DateTime.MinValue;
        private static IPAddress[] _allLocalAddresses;

        /// <summary>
        /// Gets the IP address of the LAN network interface.
        /// </summary>
        /// <returns></returns>
        public static IPAddress GetLanIpAddress()
        {
            if (((DateTime.UtcNow - _lastLocalIpUpdate) > TimeSpan.FromSeconds(5)))
            {
                _localIp = null;
            }
            if (_localIp == null)
            {
                // source: http://stackoverflow.com/questions/3804707/c-sharp-get-ip-address-of-machine-in-lan-network
                UdpClient client = new UdpClient();
                // Connecting a UDP socket sends no packet; it only makes the OS choose a route.
                // The socket's local endpoint then holds the address of the interface on that
                // route.
                client.Connect(IPAddress.Parse(GlobalSettings.LanRouteProbeAddress), 53);
                _localIp = ((IPEndPoint)client.Client.LocalEndPoint).Address;
                _lastLocalIpUpdate = DateTime.UtcNow;
            }
            return _localIp;
        }

        public static bool IsLocalIp(IPAddress address)
        {
            // Loopback is accepted first, without touching the address cache.
            if (IPAddress.Loopback.Equals(address))
                return true;
            if (GetAllLocalAddresses().Contains(address))
                return true;
            return false;
        }

        public static IPAddress[] GetAllLocalAddresses(string nicNameFilter = null)
        {
            if (((DateTime.UtcNow - _lastLocalAddressesUpdate) > TimeSpan.FromSeconds(5)))
            {
                _allLocalAddresses = null;
            }
            // A non-empty filter always enumerates afresh and its result is never cached, so only
            // unfiltered calls reuse or refresh the 5-second cache.
            if (_allLocalAddresses == null || !string.IsNullOrEmpty(nicNameFilter))
            {
                List<IPAddress> addresses = new List<IPAddress>();
                foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // The filter matches any interface whose name contains it, ignoring case, so a
                    // filter "eth" matches both "eth0" and "Eth1".
                    if (string.IsNullOrEmpty(nicNameFilter) ||
                        networkInterface.Name.ToLowerInvariant().Contains(nicNameFilter.ToLowerInvariant()))
                    {
                        foreach (
                            UnicastIPAddressInformation ipAddress in
                                networkInterface.GetIPProperties().UnicastAddresses)
                        {
                            addresses.Add(ipAddress.Address);
                        }
                    }
                }
                var addressesArr = addresses.ToArray();
                if (string.IsNullOrEmpty(nicNameFilter))
                {
                    _allLocalAddresses = addresses.ToArray();
                    _lastLocalAddressesUpdate = DateTime.UtcNow;
                }
                return addressesArr;
            }
            return _allLocalAddresses;
        }

        public static bool IsLocalAddress(IPAddress ipAddress)
        {
            return GetAllLocalAddresses().Any(ip => ip.Equals(ipAddress));
        }
    }
}
