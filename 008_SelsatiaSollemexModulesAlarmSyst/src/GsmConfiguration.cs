namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using System.ComponentModel;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using IGsmConfiguration = Selsatia.Sollemex.Core.Contracts.Device.IGsmConfiguration;

    /// <summary>
    /// Model of the GSM modem settings; every property is kept in the base class's store, so each
    /// assignment goes through Set and its change handling.
    /// </summary>
    public class GsmConfiguration : DeferredModelEventsBase, IGsmConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GsmConfiguration"/> class.
        /// </summary>
        public GsmConfiguration()
        {
            // These assignments set the starting values through Set, so a new instance begins with
            // automatic configuration and voice on, data and SMS off, and the APN protocol for both IPv4 and IPv6.
            AutomaticConfiguration = true;
            DataEnable = false;
            CurrentApnProtocol = ApnProtocol.Both;
            SMSEnable = false;
            // The constructor turns voice on although the attribute says false; the constructor's
            // value is the one a new instance actually starts with.
            VoiceEnable = true;
        }

        /// <summary>
        /// Sets the automatic configuration.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [automatic configuration]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        public bool AutomaticConfiguration
        {
            // Get and Set take no name here, so the key comes from the calling member; moving this
            // body into a helper would change the key.
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [voice enable].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [voice enable]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public bool VoiceEnable
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [SMS enable].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [SMS enable]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public bool SMSEnable
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the Access Point Name.
        /// </summary>
        /// <value>
        /// Value of the Access Point Name.
        /// </value>
        public string APN
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [data enable].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [data enable]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public bool DataEnable
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the proxy ip.
        /// </summary>
        /// <value>
        /// Value of the proxy ip.
        /// </value>
        public string ProxyIp
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the proxy port.
        /// </summary>
        /// <value>
        /// Value of the proxy port.
        /// </value>
        public string ProxyPort
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>
        /// Value of the username.
        /// </value>
        public string UserName
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// Value of the password.
        /// </value>
        public string Password
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the server ip.
        /// </summary>
        /// <value>
        /// Value of the server ip.
        /// </value>
        public string ServerIp
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the MCC.
        /// </summary>
        /// <value>
        /// Value of the MCC.
        /// </value>
        public string MCC
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the MNC.
        /// </summary>
        /// <value>
        /// Value of the MNC.
        /// </value>
        public string MNC
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the current APN protocol.
        /// </summary>
        /// <value>
        /// Value of the current APN protocol.
        /// </value>
        public ApnProtocol CurrentApnProtocol
        {
            // The enum property returns ApnProtocol's default value if it was never set, but the
            // constructor always sets it to Both.
            get { return this.Get<ApnProtocol>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the GSM module ip.
        /// </summary>
        /// <value>
        /// Value of the GSM module ip.
        /// </value>
        public string GsmModuleIp
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Gets or sets the GSM module port.
        /// </summary>
        /// <value>
        /// Value of the GSM module port.
        /// </value>
        public string GsmModulePort
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// SIM PIN for the GSM network.
        /// </summary>
        /// <value>
        /// Value of the SIM PIN of the GSM network
        /// </value>
        public string GsmSimPin
        {
            // The SIM PIN is held as plain text in the same store as the other settings.
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }
    }
}
