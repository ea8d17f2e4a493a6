/*
 * Autofac module that wires up the UPnP discovery components. Registrations marked SingleInstance
 * share one instance per container. The others use Autofac's default of a new instance for each
 * resolution, so each resolved SSDP client opens its own socket in Start. The discovery client is
 * registered under a name and then decorated, and the decorated form is the only
 * IDeviceDiscoveryClient registered in this module.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp.Handler;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.NetworkAdapter;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Ssdp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Upnp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Models;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Models.Handler;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Models.NetworkAdapter;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Models.Parser.Ssdp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Models.Parser.Upnp;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Ssdp;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery
{
    public class UpnpDiscoveryModuleRegistry : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            //Network Adapter
            builder.RegisterType<NetworkInterfaceWrapper>().As<INetworkInterface>();
            builder.RegisterType<NetworkAdapterProvider>().As<INetworkAdapterProvider>();
            builder.RegisterType<DeviceDiscoveryService>().As<IDeviceDiscoveryService>().SingleInstance();
            builder.RegisterType<SsdpTelegramHandler>().As<ISsdpTelegramHandler>().SingleInstance();
            builder.RegisterType<SsdpParser>().As<ISsdpParser>().SingleInstance();
            builder.RegisterType<SsdpTelegramFilter>().As<IFilter<ISsdpTelegram>>().SingleInstance();
            builder.RegisterType<SsdpEventArgsFactory>().As<ISsdpEventArgsFactory>().SingleInstance();
            builder.RegisterType<DeviceDescriptionParser>().As<IDeviceDescriptionParser>().SingleInstance();
            builder.RegisterType<CyclicSsdpNotificationClient>().As<ICyclicSsdpNotificationClient>();
            // AdapterSsdpClient takes an IPAddress in its constructor, and this module registers
            // no IPAddress.
            builder.RegisterType<AdapterSsdpClient>().As<IAdapterSsdpClient>();
            builder.RegisterType<ManualSsdpAdapter>().As<IManualSsdpAdapter>().SingleInstance();
            // The name registers the client under that key rather than as a plain service. This
            // lets the decorator below pick it up.
            builder.RegisterType<UpnpDeviceDiscoveryClient>().Named<IUpnpDeviceDiscoveryClient>("deviceDiscoveryClient");
            // The decorator wraps the named client with the manual adapter, the event args factory
            // and a timer factory. It is exposed as a singleton IDeviceDiscoveryClient, which
            // places it in the client collection that DeviceDiscoveryService receives.
            builder.RegisterDecorator<IUpnpDeviceDiscoveryClient>((c, inner) => new UpnpDeviceDiscoveryClientDirectConnectionDecorator(inner, c.Resolve<IManualSsdpAdapter>(), c.Resolve<IDeviceDiscoveryEventArgsFactory>(), c.Resolve<System.Func<Universal.Interfaces.ITimer>>()), "deviceDiscoveryClient")
                .As<IDeviceDiscoveryClient>().SingleInstance();
            // The factory is a nested type of UpnpDeviceDiscoveryClient; the decorator above
            // resolves it.
            builder.RegisterType<UpnpDeviceDiscoveryClient.DeviceDiscoveryEventArgsFactory>().As<IDeviceDiscoveryEventArgsFactory>();
            builder.RegisterType<SsdpEventTypeToEventTypeConverter>().As<ISsdpEventTypeToEventTypeConverter>();

            base.Load(builder);
        }
    }
}
