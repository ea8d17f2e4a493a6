/*
 * Defines the kinds of SSDP event and the view of one received event: the device's identity, type
 * and name, MAC and IP address, firmware and hardware versions, service and description URLs, and
 * per-key health flags.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces
{
    public enum SsdpEventType
    {
        Response,
        Alive,
        Update,
        Byebye,
        Unknown
    }

    public interface ISsdpEventArgs
    {
        SsdpEventType EventType { get; }
        string DeviceId { get; }
        string DeviceType { get; }

        string LogicalDeviceName { get; }

        string MacAddress { get; }

        /// <summary>
        /// Returns the Version of the firmware
        /// </summary>
        string FirmwareVersion { get; }

        System.Net.IPAddress Address { get; }

        string ServiceUrl { get; }
        string GdsApiUrl { get; }
        string DeviceDescriptionUrl { get; }

        /// <summary>
        /// ModelName and HealthStates are the only settable members, so consumers can fill them in
        /// after the event exists.
        /// </summary>
        string ModelName { get; set; }

        string HardwareVersion { get; }

        IDictionary<string, bool> HealthStates { get; set; }
    }
}
