/*
 * Reads an SSDP telegram to give the device ID from its USN header and the kind of event from its
 * request line and NTS header. The event-args factory and the telegram handler both use these to
 * label telegrams and to match them against device descriptions.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Ssdp;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Extensions
{
    public static class SsdpTelegramExtension
    {
        public static string GetDeviceId(this ISsdpTelegram telegram)
        {
            string deviceId = null;
            // Only a USN starting with "uuid:" in any case yields an ID; any other or missing USN
            // leaves the result null.
            if (!string.IsNullOrEmpty(telegram.GetHeaderValue("USN")) && telegram.GetHeaderValue("USN").StartsWith("uuid:", StringComparison.InvariantCultureIgnoreCase))
            {
                var subString = telegram.GetHeaderValue("USN").Substring(5);
                // A USN such as "uuid:1234::upnp:rootdevice" is cut to "1234"; because the test is
                // greater than zero, a "::" directly after the prefix leaves the string whole.
                if (subString.IndexOf("::", StringComparison.InvariantCultureIgnoreCase) > 0)
                    subString = subString.Substring(0, subString.IndexOf("::", StringComparison.InvariantCultureIgnoreCase));
                deviceId = subString;
            }
            return deviceId;
        }

        public static SsdpEventType GetEventType(this ISsdpTelegram telegram)
        {
            var eventType = SsdpEventType.Invalid;

            // Only a NOTIFY request line or a 200 OK status line is classified, compared after
            // upper-casing; anything else, such as an M-SEARCH, stays Invalid.
            if (telegram.RequestLine.ToUpperInvariant().Equals("NOTIFY * HTTP/1.1"))
            {
                var nts = telegram.GetHeaderValue("NTS");
                if (!string.IsNullOrEmpty(nts))
                {
                    // "ssdp:alive" means a registration and "ssdp:byebye" an unregistration, in
                    // any case; on a NOTIFY, any other NTS value or a missing one counts as a
                    // property change.
                    if (nts.ToLowerInvariant().Equals("ssdp:alive"))
                        eventType = SsdpEventType.Registered;
                    else if (nts.ToLowerInvariant().Equals("ssdp:byebye"))
                        eventType = SsdpEventType.Unregistered;
                    else
                        eventType = SsdpEventType.PropertyChange;
                }
                else
                    eventType = SsdpEventType.PropertyChange;
            }
            else if (telegram.RequestLine.ToUpperInvariant().Equals("HTTP/1.1 200 OK"))
            {
                eventType = SsdpEventType.RequestResponse;
            }

            return eventType;
        }
    }
}
