namespace Selsatia.Sollemex.Core.Discovery
{
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using System;
    using System.Text;

    /// <summary>
    /// This event argument class is used to inform on device discovering and removing. It transport the new device
    /// model or the device to remove in response for <see cref="EventType"/>.
    /// </summary>
    public class DeviceDiscoveryEventArgs : EventArgs, IDeviceDiscoveryEventArgs
    {
        /// <summary>
        /// device is not checked. ToString dereferences it, so a null device makes ToString throw.
        /// </summary>
        public DeviceDiscoveryEventArgs(EventType eventType, IDiscoveredDeviceModel device)
        {
            this.EventType = eventType;
            this.Device = device;
        }

        public EventType EventType { get; }

        public IDiscoveredDeviceModel Device { get; }

        /// <summary>
        /// Writes one line each for the type name and the event type, then the device's own
        /// multi-line text.
        /// </summary>
        public override string ToString()
        {
            var arguments = new StringBuilder();

            arguments.AppendLine(base.ToString());
            arguments.AppendLine(string.Format("EventType: {0}", this.EventType));
            arguments.AppendLine(this.Device.ToString());

            return arguments.ToString();
        }
    }
}
