/*
 * Gives derived discovery clients one way to translate SSDP event types into core discovery event
 * types, using a converter instance that each object holds for itself.
 */
namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models
{
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;

    public class DeviceDiscoveryClientBase
    {
        private readonly ISsdpEventTypeToEventTypeConverter ssdpEventConverter = new SsdpEventTypeToEventTypeConverter();

        protected EventType ConvertEventType(SsdpEventType eventType)
        {
            return this.ssdpEventConverter.ConvertEventType(eventType);
        }
    }
}
