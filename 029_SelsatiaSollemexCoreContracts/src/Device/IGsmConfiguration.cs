/*
 * Bindable settings for a GSM module: voice, SMS and data switches, an APN with its protocol,
 * proxy, user name and password, server, MCC and MNC, module IP and port, and SIM PIN. Address,
 * port and code values are all kept as strings, so this contract enforces no format or numeric
 * range. It raises property-change notifications and also implements INotifyChangedEventDeferred.
 */
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IGsmConfiguration : INotifyPropertyChanged, INotifyChangedEventDeferred
    {
        bool AutomaticConfiguration { get; set; }
        bool VoiceEnable { get; set; }
        bool SMSEnable { get; set; }
        string APN { get; set; }
        bool DataEnable { get; set; }
        string ProxyIp { get; set; }
        string ProxyPort { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        string ServerIp { get; set; }
        string MCC { get; set; }
        string MNC { get; set; }
        ApnProtocol CurrentApnProtocol { get; set; }
        string GsmModuleIp { get; set; }
        string GsmModulePort { get; set; }
        string GsmSimPin { get; set; }
    }
}
