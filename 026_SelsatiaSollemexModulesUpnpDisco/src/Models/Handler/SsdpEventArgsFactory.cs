/*
 * Builds the event arguments for one SSDP telegram by merging three sources: the telegram headers,
 * the UPnP device description and the vendor description. Each string value comes from whichever
 * source has it and otherwise becomes an empty string, except health states, model URL and
 * presentation link, which stay null when no description is given. Vendor headers are looked up
 * with the first namespace suffix, and with the second only when a feature toggle allows it. The
 * telegram and the remote endpoint must not be null, because both are dereferenced directly.
 */
using System.Net;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Extensions;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Ssdp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Upnp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Ssdp.EventArgs;
using Selsatia.Sollemex.Universal.FeatureToggles;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models.Handler
{
    public class SsdpEventArgsFactory : ISsdpEventArgsFactory
    {
        /// <summary>
        /// Suffixes joined to vendor header names with a dot; the first is always tried, the second
        /// only as a fallback behind the AllowGdsIseNamespace toggle.
        /// </summary>
        private const string SelsatiaNamespace = "GDS.SELSATIA.DE";
        private const string IseNamespace = "GDS.ISE.DE";

        public ISsdpEventArgs Create(ISsdpTelegram ssdpTelegram, IPEndPoint remoteEndpoint)
        {
            // Telegram-only path: with both descriptions null, product group, serial number,
            // firmware, model name and hardware version all become empty strings.
            return Create(ssdpTelegram, remoteEndpoint, null, null);
        }

        public ISsdpEventArgs Create(ISsdpTelegram ssdpTelegram, IPEndPoint remoteEndpoint,
            IDeviceDescription upnpDeviceDescription, ISelsatiaDeviceDescription selsatiaDeviceDescription)
        {
            var eventType = ssdpTelegram.GetEventType();
            var ipAddress = remoteEndpoint.Address;
            // The ID comes from the USN header when it has a uuid: prefix, else from the
            // description's UDN, else an empty string.
            var deviceId = GetDeviceId(ssdpTelegram, upnpDeviceDescription);
            var productGroup = upnpDeviceDescription?.DeviceType ?? string.Empty;
            // The device name prefers the DEVICENAME vendor header over the model name, while
            // webConfigFriendlyName below prefers the description's FriendlyName and only then
            // falls back to the device name.
            var friendlyName = GetDeviceName(ssdpTelegram, upnpDeviceDescription);
            var serialNumber = selsatiaDeviceDescription?.MacAddress ?? string.Empty;
            var firmwareVersion = selsatiaDeviceDescription?.FirmwareVersion ?? string.Empty;
            // Vendor headers carry the namespace as a suffix, e.g.
            // "CONFIGURATIONSERVICEURI.GDS.SELSATIA.DE".
            var serviceLocation = GetGdsValue("CONFIGURATIONSERVICEURI", ssdpTelegram) ?? string.Empty;
            var gdsApiUri = GetGdsValue("GDSAPIURI", ssdpTelegram) ?? string.Empty;
            var modelName = upnpDeviceDescription?.ModelName ?? string.Empty;
            var hardwareVersion = selsatiaDeviceDescription?.HardwareVersion ?? string.Empty;
            // These three stay null rather than empty when the matching description is missing.
            var healthStates = selsatiaDeviceDescription?.HealthStates;
            var modelUrl = upnpDeviceDescription?.ModelUrl;
            var webConfigFriendlyName = GetFriendlyName(ssdpTelegram, upnpDeviceDescription);
            var webConfigLink = upnpDeviceDescription?.PresentationUrl;
            return new SsdpEventArgs(eventType, ipAddress, deviceId, productGroup, friendlyName, serialNumber, firmwareVersion,
                serviceLocation, gdsApiUri, modelName, hardwareVersion, healthStates, modelUrl, webConfigFriendlyName, 
                webConfigLink);
        }

        private static string GetGdsValue(string header, ISsdpTelegram telegram)
        {
            var value = telegram.GetHeaderValue(header + "." + SelsatiaNamespace);

            // The fallback lookup runs only when the first result is null or empty and the toggle
            // is on; a result that is still null goes back to the caller, which substitutes an
            // empty string or tries another source.
            if (string.IsNullOrEmpty(value) == true && FeatureToggle.Instance["AllowGdsIseNamespace"] == true)
                value = telegram.GetHeaderValue(header + "." + IseNamespace);

            return value;
        }

        private string GetDeviceId(ISsdpTelegram telegram, IDeviceDescription upnpDeviceDescription)
        {
            var deviceId = telegram.GetDeviceId();

            if (deviceId == null)
            {
                // A null description is acceptable here, because the extension checks for null and
                // returns null, which then becomes an empty string.
                deviceId = upnpDeviceDescription.GetDeviceId();
                if (deviceId == null)
                    return string.Empty;
            }

            return deviceId;
        }

        private string GetDeviceName(ISsdpTelegram telegram, IDeviceDescription upnpDeviceDescription)
        {
            // Order: DEVICENAME vendor header, then the description's model name, then an empty
            // string.
            var device = GetGdsValue("DEVICENAME", telegram);
            if (!string.IsNullOrEmpty(device))
                return device;

            if (!string.IsNullOrEmpty(upnpDeviceDescription?.ModelName))
                return upnpDeviceDescription.ModelName;

            return string.Empty;
        }

        private string GetFriendlyName(ISsdpTelegram telegram, IDeviceDescription upnpDeviceDescription)
        {
            // An empty FriendlyName falls through to the device name chain, so the result is never
            // null.
            if (!string.IsNullOrEmpty(upnpDeviceDescription?.FriendlyName))
                return upnpDeviceDescription.FriendlyName;

            return GetDeviceName(telegram, upnpDeviceDescription);
        }

        private string GetLocation(ISsdpTelegram telegram)
        {
            if (!string.IsNullOrEmpty(telegram.GetHeaderValue("LOCATION")))
                return telegram.GetHeaderValue("LOCATION");

            return string.Empty;
        }
    }
}
