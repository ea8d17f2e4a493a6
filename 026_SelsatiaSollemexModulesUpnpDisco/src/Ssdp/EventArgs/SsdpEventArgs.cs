/*
 * Carries one SSDP telegram's parsed device data: the event type, sender address, identity,
 * version and URL fields, and health states. The constructor takes every value as given, with no
 * validation or defaults. Only ModelName and HealthStates can be replaced after construction.
 */
namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Ssdp.EventArgs
{
    using System;
    using System.Net;
    using System.Text;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Discovery;

    public class SsdpEventArgs : ISsdpEventArgs
    {
        /// <summary>
        /// Arguments are matched by position, and their order differs from the order of the
        /// assignments below, so callers must follow this signature exactly.
        /// </summary>
        public SsdpEventArgs(SsdpEventType eventType, IPAddress ipaddress, string deviceId, string deviceType, string logicalDeviceName, string macAddress, string firmwareVersion,
            string serviceUrl, string gdsApiUrl, string modelName, string hardwareVersion,
            IHealthStates healthStates, string deviceDescriptionUrl, string friendlyName, string presentationUrl)
        {
            this.DeviceDescriptionUrl = deviceDescriptionUrl;
            this.ModelName = modelName;
            this.EventType = eventType;
            this.DeviceId = deviceId;
            this.LogicalDeviceName = logicalDeviceName;
            this.MacAddress = macAddress;
            this.FirmwareVersion = firmwareVersion;
            this.DeviceType = deviceType;
            this.Address = ipaddress;
            this.ServiceUrl = serviceUrl;
            this.GdsApiUrl = gdsApiUrl;
            this.HardwareVersion = hardwareVersion;
            this.HealthStates = healthStates;
            this.FriendlyName = friendlyName;
            this.PresentationUrl = presentationUrl;
        }

        public string PresentationUrl { get; }

        public string DeviceDescriptionUrl { get; }

        /// <summary>
        /// Along with HealthStates, this is one of the two properties that stay writable after
        /// construction.
        /// </summary>
        public string ModelName { get; set; }

        public SsdpEventType EventType { get; }

        public string DeviceId { get; }

        public string DeviceType { get; }

        public string LogicalDeviceName { get; }

        public string MacAddress { get; }

        public string FirmwareVersion { get; }

        public IPAddress Address { get; }

        public string ServiceUrl { get; }

        public string GdsApiUrl { get; }

        public string HardwareVersion { get; }

        public IHealthStates HealthStates { get; set; }

        public string FriendlyName { get; }

        /// <summary>
        /// Gives a short summary such as "Uid: abc, EventType: Registered, Name: X" followed by a
        /// line break; the other fields are left out.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append(String.Format("Uid: {0}, EventType: {1}, Name: {2}", this.DeviceId, this.EventType, this.ModelName));
            builder.AppendLine();
            return builder.ToString();
        }
    }
}
