namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models
{
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;

    /// <summary>
    /// Unknown SSDP event types map to Discovered, the initial value. A device found by the
    /// direct-connection fallback (NewDevice) is treated like a normal discovery.
    /// </summary>
    internal class SsdpEventTypeToEventTypeConverter : ISsdpEventTypeToEventTypeConverter
    {
        public EventType ConvertEventType(SsdpEventType eventType)
        {
            var convertedType = EventType.Discovered;
            switch (eventType)
            {
                case SsdpEventType.PropertyChange:
                    convertedType = EventType.Update;
                    break;
                case SsdpEventType.Registered:
                case SsdpEventType.NewDevice:
                    convertedType = EventType.Discovered;
                    break;
                case SsdpEventType.Unregistered:
                    convertedType = EventType.Bye;
                    break;
            }

            return convertedType;
        }
    }
}
