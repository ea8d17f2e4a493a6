/*
 * Derives a device ID from a UPnP description's UDN by stripping a leading "uuid:" prefix, and
 * gives null when the description or its UDN is null or empty.
 */
using System;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Upnp;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Extensions
{
    public static class DeviceDescriptionExtension
    {
        public static string GetDeviceId(this IDeviceDescription deviceDescription)
        {
            if (!string.IsNullOrEmpty(deviceDescription?.Udn))
            {
                // The prefix test ignores case, so "UUID:abc" and "uuid:abc" both give "abc"; a
                // UDN without the prefix is returned unchanged.
                if (deviceDescription.Udn.StartsWith("uuid:", StringComparison.InvariantCultureIgnoreCase))
                    return deviceDescription.Udn.Substring(5);
                return deviceDescription.Udn;
            }
            return null;
        }
    }
}
