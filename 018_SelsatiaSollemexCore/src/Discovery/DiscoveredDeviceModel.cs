/*
 * Holds the state of one device found by discovery: identity, addresses, service URLs, versions
 * and health states. Each is exposed as a property whose setter stores the new value and reports
 * through OnPropertyChanged, which writes a debug log line and raises PropertyChanged. Some values
 * are derived rather than stored independently. The device definition URL is formatted from the IP
 * address, and the diagnostic URL is the presentation URL plus a fixed path. Changing Address
 * rebuilds the definition URL and swaps the address text inside the presentation URL. Custom
 * serialization writes a subset of fields in GetObjectData and rebuilds the derived ones in the
 * protected constructor.
 */
namespace Selsatia.Sollemex.Core.Discovery
{
    using ConfigurationServiceClient.Contracts;
    using Contracts;
    using Contracts.Device;
    using Contracts.Discovery;
    using Universal.Extensions;
    using Universal.Helper;
    using Universal.Logging;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Text;

    /// <summary>
    /// Serialization goes through GetObjectData and the protected constructor below, which look
    /// values up by the same keys, so a key renamed on one side can no longer be read on the other.
    /// </summary>
    [Serializable]
    public class DiscoveredDeviceModel : IDiscoveredDeviceModel
    {
        // deviceNetConfig.xml alias:
        // http://[IP]:8080/service/configuration/DeviceDefinition.zip
        private const string DeviceDefinitionAddress = "http://{0}:8080/service/configuration/DeviceDefinition.zip";

        // presentation url of disgnostic page of newer fw
        private const string DiagnosticPath = "/system";

        // SDA library logger
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DiscoveredDeviceModel));

        // device type id, e.g. 526940-0202-9042
        private readonly string uid;

        // datapoint states of the device such as maintenance;
        private IHealthStates healthStates;

        // device name set in Admin Productivity
        private string entityName;

        // device type id, e.g. 526940-0202-9042
        private string type;

        /// <summary>
        /// Both constructors set this to an empty ProductInfo, so it is non-null until something
        /// assigns null; the factory hands each new model to a product information service when it
        /// has one.
        /// </summary>
        private ProductInfo productInformation;

        // version of the devices' firmware
        private Version firmwareVersion;

        // IP address of the device
        private IPAddress address;

        // physical device config url, i.e. 8080/service
        private string serviceUrl;

        // url to device functions (e.g.gdsApi/functions, gdsApi/variables ...) e.g. http://10.8.145.130:8080/gdsApi
        private string gdsApiUrl;

        // full name of device model, e.g. DALI Actor Switch Color 5plus 3f 1t
        private string modelName;

        // list of tags e.g. familiy names the device belongs to
        private IEnumerable<string> tags;

        // GROW or PRO
        private SystemTypeEnum systemType;
        private string hardwareVersion;
        private string deviceDescriptionUrl;
        /// <summary>
        /// Formatted from the IP address with DeviceDefinitionAddress in both constructors, and
        /// formatted again whenever Address changes.
        /// </summary>
        private string deviceDefintionUrl;
        private string presentationUrl;
        /// <summary>
        /// Set to presentationUrl plus DiagnosticPath when the presentation URL is non-empty;
        /// otherwise it takes the same null or empty value.
        /// </summary>
        private string diagnosticUrl;

        /// <summary>
        /// Stores every discovery value as given, without validation, so any argument may be null.
        /// Tags is left null here, whereas the serialization constructor sets it to an empty list,
        /// so readers of Tags must handle null.
        /// </summary>
        public DiscoveredDeviceModel(
            string uid,
            string type,
            string macAddress,
            IPAddress address,
            string entityName,
            Version firmwareVersion,
            string serviceUrl,
            string gdsApiUrl,
            string modelName,
            string hardwareVersion,
            IHealthStates healthStates,
            string deviceDescriptionUrl,
            string presentationUrl,
            string logicalName)
        {
            this.uid = uid;
            this.type = type;
            this.MacAddress = macAddress;
            this.address = address;
            // string.Format inserts an empty string for a null address, so this URL is never null
            // even when no address is known.
            this.deviceDefintionUrl = string.Format(DeviceDefinitionAddress, this.address);
            this.entityName = entityName;
            this.firmwareVersion = firmwareVersion;
            this.serviceUrl = serviceUrl;
            this.gdsApiUrl = gdsApiUrl;
            this.modelName = modelName;
            this.hardwareVersion = hardwareVersion;
            this.deviceDescriptionUrl = deviceDescriptionUrl;
            this.presentationUrl = presentationUrl;
            // For example, a presentation URL ending in /ui gives a diagnostic URL ending in
            // /ui/system; a null presentation URL stays null and an empty one stays empty.
            this.diagnosticUrl = !string.IsNullOrEmpty(this.presentationUrl) ? this.presentationUrl + DiagnosticPath : this.presentationUrl;
            this.healthStates = healthStates;
            this.LogicalName = logicalName;
            // Every model starts as Undefined. Nothing in this class derives the system type from
            // discovery data.
            this.SystemType = SystemTypeEnum.Undefined;
            this.productInformation = new ProductInfo();
        }

        /// <summary>
        /// Rebuilds the model from the keys written by GetObjectData. Health states are not stored,
        /// so healthStates stays null and IsDeviceHealthy returns false afterwards. Product
        /// information, system type and tags are reset rather than restored.
        /// </summary>
        protected DiscoveredDeviceModel(SerializationInfo info, StreamingContext context)
        {
            this.uid = info.GetString("Uid");
            this.type = info.GetString("Type");
            this.MacAddress = info.GetString("MacAddress");
            this.address = info.GetValue("Address", typeof(IPAddress)) as IPAddress;
            this.deviceDefintionUrl = string.Format(DeviceDefinitionAddress, this.address);
            this.entityName = info.GetString("EntityName");
            this.serviceUrl = info.GetString("ServiceUrl");
            this.gdsApiUrl = info.GetString("GdsApiUrl");
            this.modelName = info.GetString("ModelName");
            this.hardwareVersion = info.GetString("HardwareVersion");
            this.deviceDescriptionUrl = info.GetString("DeviceDescriptionUrl");
            this.presentationUrl = info.GetString("PresentationUrl");
            this.diagnosticUrl = !string.IsNullOrEmpty(this.presentationUrl) ? this.presentationUrl + DiagnosticPath : this.presentationUrl;
            this.LogicalName = info.GetString("LogicalName");
            // The firmware version is read as text under a key taken from the FirmwareVersion
            // property name, the same key GetObjectData writes, and is parsed back with ToVersion.
            this.firmwareVersion = info.GetString(PropertyNameResolver.GetPropertyName<IDiscoveredDeviceModel>(m => m.FirmwareVersion)).ToVersion();
            this.productInformation = new ProductInfo();
            this.SystemType = SystemTypeEnum.Undefined;
            this.tags = new List<string>();
        }

        /// <summary>
        ///     This event is raised when any property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Gets the uid.
        /// </summary>
        /// <value>
        ///     The uid.
        /// </value>
        public string Uid => this.uid;

        /// <summary>
        ///     Gets or sets the name. It is the product name assigned in SesamTimeManager
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public string EntityName
        {
            get { return this.entityName; }

            set
            {
                // Uses an ordinal comparison. When the current name is null the branch is always
                // taken, so assigning null to a null name still raises PropertyChanged, though
                // without a log line because both strings are null.
                if (this.entityName == null || !this.entityName.Equals(value, StringComparison.Ordinal))
                {
                    var oldValue = this.entityName;
                    this.entityName = value;
                    this.OnPropertyChanged(oldValue, this.entityName);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the type. It is the device type, which could be split to FixedSize (first group id),
        ///     Manufacutrer (product number) and DeviceID
        /// </summary>
        /// <value>
        ///     The type.
        /// </value>
        public string Type
        {
            get { return this.type; }

            set
            {
                // Plain string inequality, so assigning equal text, or null over null, raises
                // nothing.
                if (this.type != value)
                {
                    var oldValue = this.type;
                    this.type = value;
                    this.OnPropertyChanged(oldValue, this.type);
                }
            }
        }

        public ProductInfo ProductInformation
        {
            get { return this.productInformation; }

            set
            {
                // Change detection uses ProductInfo.Equals, while the log line compares only the
                // ToString texts of the old and new values.
                if (this.productInformation == null || !this.productInformation.Equals(value))
                {
                    var oldValue = this.productInformation;
                    this.productInformation = value;
                    this.OnPropertyChanged(oldValue?.ToString(), this.productInformation?.ToString());
                }
            }
        }

        /// <summary>
        ///     Gets the mac address of the device
        /// </summary>
        /// <value>The mac address</value>
        public string MacAddress { get; }

        /// <summary>
        ///     Gets or sets the firmware version of the device.
        /// </summary>
        /// <value>
        ///     The firmware version.
        /// </value>
        public Version FirmwareVersion
        {
            get { return this.firmwareVersion; }

            set
            {
                // Version.Equals compares every component, so 1.2 and 1.2.0 count as different and
                // the assignment raises a change.
                if (this.firmwareVersion == null || !this.firmwareVersion.Equals(value))
                {
                    var oldValue = this.firmwareVersion;
                    this.firmwareVersion = value;
                    this.OnPropertyChanged(oldValue?.ToString(), this.firmwareVersion?.ToString());
                }
            }
        }

        /// <summary>
        ///     Gets or sets the address of the device.
        /// </summary>
        /// <value>
        ///     The address.
        /// </value>
        public IPAddress Address
        {
            get { return this.address; }

            set
            {
                // Runs on a real change, and also whenever the current address is null.
                if (this.address == null || !this.address.Equals(value))
                {
                    var oldValue = this.address;
                    this.address = value;
                    this.OnPropertyChanged(oldValue?.ToString(), this.address?.ToString());

                    // build url anew ag. new ip
                    this.DeviceDefinitionUrl = string.Format(DeviceDefinitionAddress, value);

                    // Patching needs the old address text to search for, so it runs only when
                    // there was an old address. A presentation URL containing that text gets it
                    // replaced with the new address text; a null presentation URL stays null
                    // because the PresentationUrl setter ignores null.
                    if (!string.IsNullOrWhiteSpace(oldValue?.ToString()))
                    {
                        // build url anew ag. new ip
                        this.PresentationUrl = this.presentationUrl?.Replace(oldValue.ToString(), value.ToString());
                    }
                }
            }
        }

        /// <summary>
        ///     Gets or sets the device definition link.
        /// </summary>
        /// <value>
        ///     The device definition.
        /// </value>
        public string DeviceDefinitionUrl
        {
            get
            {
                return this.deviceDefintionUrl;
            }

            set
            {
                // Unlike PresentationUrl, null is accepted here and replaces the current URL.
                if (this.DeviceDefinitionUrl == null || !this.DeviceDefinitionUrl.Equals(value))
                {
                    var oldValue = this.deviceDefintionUrl;
                    this.deviceDefintionUrl = value;
                    this.OnPropertyChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the LExt customized HTML link.
        /// </summary>
        /// <value>
        ///     The device presentation.
        /// </value>
        public string PresentationUrl
        {
            get { return this.presentationUrl; }
            set
            {
                // Null assignments are ignored: the old URL stays and no event is raised.
                if (value != null && (this.PresentationUrl == null || !this.PresentationUrl.Equals(value)))
                {
                    var oldValue = this.presentationUrl;
                    this.presentationUrl = value;
                    this.OnPropertyChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the LExt customized HTML diagnostic link.
        /// </summary>
        /// <value>
        ///     The device diagnostic.
        /// </value>
        public string DiagnosticUrl
        {
            get { return this.diagnosticUrl; }
            set
            {
                // Same rule as PresentationUrl: null is ignored, and only a different non-null
                // value is stored and reported.
                if (value != null && (this.DiagnosticUrl == null || !this.DiagnosticUrl.Equals(value)))
                {
                    var oldValue = this.diagnosticUrl;
                    this.diagnosticUrl = value;
                    this.OnPropertyChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the device service link.
        /// </summary>
        /// <value>
        ///     The service URL.
        /// </value>
        public string ServiceUrl
        {
            get { return this.serviceUrl; }

            set
            {
                // Ordinal comparison. A null current value always takes the branch.
                if (this.serviceUrl == null || !this.serviceUrl.Equals(value, StringComparison.Ordinal))
                {
                    var oldValue = this.serviceUrl;
                    this.serviceUrl = value;
                    this.OnPropertyChanged(oldValue, this.serviceUrl);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the device gds link.
        /// </summary>
        /// <value>
        ///     The GDS API URL.
        /// </value>
        public string GdsApiUrl
        {
            get { return this.gdsApiUrl; }

            set
            {
                if (this.gdsApiUrl == null || !this.gdsApiUrl.Equals(value, StringComparison.Ordinal))
                {
                    var oldValue = this.gdsApiUrl;
                    this.gdsApiUrl = value;
                    this.OnPropertyChanged(oldValue, this.gdsApiUrl);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the model name.
        /// </summary>
        /// <value>
        ///     The name of the model.
        /// </value>
        public string ModelName
        {
            get { return this.modelName; }

            set
            {
                // There is no equality check here. Every assignment raises PropertyChanged even
                // when the name is unchanged; only the log line is skipped for identical text.
                var oldValue = this.modelName;
                this.modelName = value;
                this.OnPropertyChanged(oldValue, this.modelName);
            }
        }

        /// <summary>
        ///     Gets or sets the health states.
        /// </summary>
        /// <value>
        ///     The health states.
        /// </value>
        public IHealthStates HealthStates
        {
            get { return this.healthStates; }
            set
            {
                // Raises only when a value is replaced by null, or when a non-null value is not
                // Equal to the current one; assigning null over null raises nothing.
                if ((this.healthStates != null && value == null) ||
                    (value != null && !value.Equals(this.healthStates)))
                {
                    var oldValue = this.healthStates;
                    this.healthStates = value;
                    this.OnPropertyChanged(oldValue?.ToString(), this.healthStates?.ToString());
                }
            }
        }

        public IEnumerable<string> Tags
        {
            get { return this.tags; }
            set
            {
                // Both tag lists are flattened to newline-separated text only for
                // OnPropertyChanged. The event fires on every assignment, and the log line only
                // when the texts differ, so the same tags in another order are logged as a change.
                var oldTags = new StringBuilder();
                this.tags?.ForEach(tag => oldTags.AppendLine(tag));

                var newTags = new StringBuilder();
                value?.ForEach(tag => newTags.AppendLine(tag));

                this.tags = value;
                this.OnPropertyChanged(oldTags.ToString(), newTags.ToString());
            }
        }

        public SystemTypeEnum SystemType
        {
            get { return this.systemType; }
            set
            {
                // Enum equality; assigning the current system type raises nothing.
                if (!this.systemType.Equals(value))
                {
                    var oldValue = this.systemType;
                    this.systemType = value;
                    this.OnPropertyChanged(oldValue.ToString(), this.systemType.ToString());
                }
            }
        }

        public string HardwareVersion
        {
            get { return this.hardwareVersion; }
            set
            {
                if (this.hardwareVersion != value)
                {
                    var oldValue = this.hardwareVersion;
                    this.hardwareVersion = value;
                    this.OnPropertyChanged(oldValue, this.hardwareVersion);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the device descirption link.
        /// </summary>
        /// <value>
        ///     The device description url.
        /// </value>
        public string DeviceDescriptionUrl
        {
            get { return this.deviceDescriptionUrl; }
            set
            {
                // Null is ignored. Any other value is compared ordinally with the current URL and
                // stored only if it differs.
                if (value != null && (this.deviceDescriptionUrl == null || !this.deviceDescriptionUrl.Equals(value, StringComparison.Ordinal)))
                {
                    var oldValue = this.deviceDescriptionUrl;
                    this.deviceDescriptionUrl = value;
                    this.OnPropertyChanged(oldValue, this.deviceDescriptionUrl);
                }
            }
        }

        public bool HasGds
        {
            // A null or empty GdsApiUrl means the model reports no GDS API.
            get { return !string.IsNullOrEmpty(this.GdsApiUrl); }
        }

        /// <summary>
        /// Computed on every read from Type, the firmware version text and HardwareVersion, so it
        /// follows later changes to any of them.
        /// </summary>
        public string PackageId => DevicePackageIdBuilder.Create(this.Type, this.FirmwareVersion.ToString(), this.HardwareVersion);

        public string LogicalName { get; }

        public string FirmwareUpdateUrl { get; set; }

        public bool ConnectedToSda { get; set; }

        /// <inheritdoc />
        public bool IsDeviceHealthy()
        {
            // Only entries keyed Maintenance or 10 are checked, and all of them must be true. With
            // no such keys the result is true, because All over an empty sequence is true: a
            // single entry Maintenance=false gives false, while only unrelated keys give true.
            // Null health states give false.
            if (this.HealthStates != null)
            {
                return this.HealthStates.Where(hs => hs.Key.Equals("Maintenance") || hs.Key.Equals("10"))
                    .All(hs => hs.Value);
            }

            return false;
        }
        
        /// <summary>
        /// Writes only identity, address, URL, name and version values. Health states, tags,
        /// product information, system type, DiagnosticUrl, FirmwareUpdateUrl and ConnectedToSda
        /// are not stored, so the protected constructor either recomputes them or leaves them at
        /// its defaults.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Uid", this.Uid);
            info.AddValue("Type", this.Type);
            info.AddValue("MacAddress", this.MacAddress);
            info.AddValue("Address", this.Address);
            info.AddValue("EntityName", this.EntityName);
            info.AddValue("ServiceUrl", this.ServiceUrl);
            info.AddValue("GdsApiUrl", this.GdsApiUrl);
            info.AddValue("ModelName", this.ModelName);
            info.AddValue("HardwareVersion", this.HardwareVersion);
            info.AddValue("DeviceDescriptionUrl", this.DeviceDescriptionUrl);
            info.AddValue("LogicalName", this.LogicalName);
            info.AddValue("PresentationUrl", this.PresentationUrl);
            // Stored as text under the FirmwareVersion property name so the protected constructor
            // can parse it back with ToVersion.
            info.AddValue(PropertyNameResolver.GetPropertyName<IDiscoveredDeviceModel>(m => m.FirmwareVersion), this.FirmwareVersion.ToString());
        }

        public override string ToString()
        {
            var arguments = new StringBuilder();
            arguments.AppendLine(base.ToString());
            arguments.AppendLine("Name: " + this.ModelName);
            arguments.AppendLine("FirmwareVersion: " + this.FirmwareVersion);
            arguments.AppendLine("Type: " + this.Type);
            arguments.AppendLine("Address: " + this.Address);
            arguments.AppendLine("Gds Api: " + this.GdsApiUrl);
            arguments.AppendLine("Service Url: " + this.ServiceUrl);
            arguments.AppendLine("MacAddress: " + this.MacAddress);
            arguments.AppendLine("Device Name: " + this.EntityName);
            arguments.AppendLine("Device decsription url: " + this.DeviceDescriptionUrl);
            arguments.AppendLine("presentation url: " + this.PresentationUrl);
            // Health states go on one final line after the other fields, each entry followed by a
            // comma and a space.
            this.HealthStates?.Foreach(hs => arguments.AppendFormat("Healthstate[{0}] = {1}, ", hs.Key, hs.Value));

            return arguments.ToString();
        }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling setter's name, so calls must stay
        /// inside the property setters to report the right property. Values arrive as strings, so
        /// the log compares text forms only. The event is raised on every call, whether or not the
        /// text differs.
        /// </summary>
        protected virtual void OnPropertyChanged(string oldValue, string newValue, [CallerMemberName] string propertyName = null)
        {
            if (!string.Equals(oldValue, newValue))
            {
                Log.Debug($"Property {propertyName} changed from {oldValue} to {newValue}");
            }

            this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(propertyName));
        }
    }
}
