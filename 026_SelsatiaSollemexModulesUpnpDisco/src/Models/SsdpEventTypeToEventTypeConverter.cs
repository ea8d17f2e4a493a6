namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models
{
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;

    /// <summary>
    /// Unknown SSDP event types map to Create, the initial value. The fallback-created type is
    /// treated like a normal creation.
    /// </summary>
    internal class SsdpEventTypeToEventTypeConverter : ISsdpEventTypeToEventTypeConverter
    {
        public EventType ConvertEventType(SsdpEventType eventType)
        {
            var convertedType = EventType.Create;
            switch (eventType)
            {
                case SsdpEventType.Changed:
                    convertedType = EventType.Update;
                    break;
                case SsdpEventType.Created:
                case SsdpEventType.CreatedThroughSsdpFallback:
                    convertedType = EventType.Create;
                    break;
                case SsdpEventType.Deleted:
                    convertedType = EventType.Delete;
                    break;
            }

            return convertedType;
        }
    }
}
