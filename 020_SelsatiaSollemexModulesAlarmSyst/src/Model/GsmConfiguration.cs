/*
 * Holds the GSM modem settings as properties that read and write through the base class's Get and
 * Set store rather than backing fields. The constructor seeds defaults for the flags and the APN
 * protocol, and every other value stays as the store returns it until assigned.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
    using Selsatia.Sollemex.Core.Contracts.Device;

    public class GsmConfiguration : DeferredModelEventsBase, IGsmConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GsmConfiguration"/> class.
        /// </summary>
        public GsmConfiguration()
        {
            // Defaults are automatic configuration and voice on, data and SMS off, and DHCP as APN
            // protocol. These assignments go through Set like any later change.
            this.AutomaticConfiguration = true;
            this.DataEnable = false;
            this.CurrentApnProtocol = ApnProtocol.DHCP;
            this.SMSEnable = false;
            this.VoiceEnable = true;
        }

        public bool AutomaticConfiguration
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool VoiceEnable
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool SMSEnable
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// The string settings from here down, APN included, get no default in the constructor.
        /// </summary>
        public string APN
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public bool DataEnable
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public string ProxyIp
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Ports are kept as strings, and nothing in this class checks their format or range.
        /// </summary>
        public string ProxyPort
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string UserName
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// Password and SIM PIN go through the same Get and Set store as the other settings, with
        /// no separate handling in this class.
        /// </summary>
        public string Password
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string ServerIp
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string MCC
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string MNC
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public ApnProtocol CurrentApnProtocol
        {
            get => this.Get<ApnProtocol>();
            set => this.Set(value);
        }

        public string GsmModuleIp
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string GsmModulePort
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public string GsmSimPin
        {
            get => this.Get<string>();
            set => this.Set(value);
        }
    }
}
