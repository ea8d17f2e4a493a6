using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp
{
    /// <summary>
    /// Maps the kind of an SSDP telegram to the kind of discovery event.
    /// </summary>
    public interface ISsdpEventTypeToEventTypeConverter
    {
        EventType ConvertEventType(SsdpEventType eventType);
    }
}
