/*
 * Bindable network settings: a DHCP flag, an address, a subnet mask, a gateway and two DNS
 * servers, all held as strings. It raises property-change notifications and also implements the
 * deferred-eventing interfaces.
 */
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IIpConfiguration : IDeferredPropertyEventing, INotifyChangedEventDeferred, INotifyPropertyChanged
    {
        bool Dhcp { get; set; }
        string IpAddress { get; set; }
        string SubnetMask { get; set; }
        string DefaultGateway { get; set; }
        string SecondaryDns { get; set; }
        string PrimaryDns { get; set; }
        bool IsSet { get; }

    }
}
