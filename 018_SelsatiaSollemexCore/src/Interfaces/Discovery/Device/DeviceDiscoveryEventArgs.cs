using System;
using System.Text;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Core.Interfaces.Discovery.Device
{
    /// <summary>
    /// The Event Argument for DeviceDiscoveyEvents
    /// </summary>
    public class DeviceDiscoveryEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of DeviceDiscoveryEventArgs
        /// </summary>
        /// <param name="eventType"><see cref="EventType"/> this event uses.</param>
        /// <param name="device">Discovered Device.</param>
        public DeviceDiscoveryEventArgs(EventType eventType, IDiscoveredDeviceModel device)
        {
            this.EventType = eventType;
            Device = device;
        }
        
        /// <summary>
        /// EventType
        /// </summary>
        public EventType EventType { get; private set; }

        /// <summary>
        /// Device which is responsible for this event to be dispatched.
        /// </summary>
        public IDiscoveredDeviceModel Device { get; private set; }

        /// <summary>
        /// Overriden ToString.
        /// </summary>
        /// <returns>The <see cref="string"/> containing information about this class.</returns>
        public override string ToString()
        {
            // Builds one line each for the type name from base.ToString, the event type and the
            // device. Device must not be null, or this throws.
            var sb = new StringBuilder();
            sb.AppendLine(base.ToString());
            sb.AppendLine(string.Format("EventType: {0}", EventType));
            sb.AppendLine(Device.ToString());
            return sb.ToString();
        }
    }
}
