/*
 * Builds device discovery event arguments by translating the SSDP event type into the discovery
 * EventType through the injected converter. It then passes that type, together with the device, to
 * an injected creation delegate.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    internal class DiscoveringEventArgsFactory : IDiscoveringEventArgsFactory
    {
        private readonly ISsdpEventTypeToEventTypeConverter eventConverter;
        private readonly Func<EventType, IDiscoveredDeviceModel, IDeviceDiscoveryEventArgs> createEventArgs;

        public DiscoveringEventArgsFactory(ISsdpEventTypeToEventTypeConverter ssdpEventTypeToEventTypeConverter, Func<EventType, IDiscoveredDeviceModel, IDeviceDiscoveryEventArgs> createDeviceDiscoveryEventArgs)
        {
            createEventArgs = createDeviceDiscoveryEventArgs;
            eventConverter = ssdpEventTypeToEventTypeConverter;
        }

        public IDeviceDiscoveryEventArgs Create(SsdpEventType eventArgsEventType, IDiscoveredDeviceModel deviceWithProxies)
        {
            EventType eventType = eventConverter.ConvertEventType(eventArgsEventType);

            // The device is handed on unchanged; this factory only supplies the converted event
            // type.
            return createEventArgs(eventType, deviceWithProxies);
        }
    }
}
