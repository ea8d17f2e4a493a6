/*
 * Holds what one SSDP reply reports about a discovered device, with change notification for
 * firmware, address and health states, and custom binary serialization. The factory fills it
 * through the public constructor. The protected constructor rebuilds it from the eleven fields
 * GetObjectData writes, leaving health states null and tags empty. HasGds and IsDeviceHealthy
 * derive status from the stored values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models
{
    [Serializable]
    public class DiscoveredDeviceModel : IDiscoveredDeviceModel, ISerializable
    {
        /// <summary>
        /// Backing fields exist only for the three properties whose setters raise PropertyChanged.
        /// </summary>
        private IDictionary<string, bool> healthStates;
        private IPAddress address;
        private string firmwareVersion;

        public DiscoveredDeviceModel(string uid,
                                     string type,
                                     string macAddress,
                                     IPAddress address,
                                     string entityName,
                                     string firmwareVersion,
                                     string serviceUrl,
                                     string gdsApiUrl,
                                     string modelName,
                                     string hardwareVersion,
                                     IDictionary<string, bool> healthStates,
                                     string deviceDescriptionUrl)
        {
            this.Uid = uid;
            this.Type = type;
            this.MacAddress = macAddress;
            this.Address = address;
            this.EntityName = entityName;
            this.FirmwareVersion = firmwareVersion;
            this.ServiceUrl = serviceUrl;
            this.GdsApiUrl = gdsApiUrl;
            this.ModelName = modelName;
            this.HardwareVersion = hardwareVersion;
            this.DeviceDescriptionUrl = deviceDescriptionUrl;
            this.healthStates = healthStates;
            // Tags is not set here and stays null unless the factory assigns it; SystemType keeps
            // its default enum value.
            this.ProductInformation = new ProductInfo();
        }

        /// <summary>
        /// Keys must match those written by GetObjectData. A fresh ProductInfo is created because
        /// product details are not in the stream.
        /// </summary>
        protected DiscoveredDeviceModel(SerializationInfo info, StreamingContext context)
        {
            this.Uid = info.GetString("Uid");
            this.Type = info.GetString("Type");
            this.MacAddress = info.GetString("MacAddress");
            // Address was stored as an object, so it is read with GetValue and cast; a null entry
            // leaves Address null.
            this.Address = info.GetValue("Address", typeof (IPAddress)) as IPAddress;
            this.EntityName = info.GetString("EntityName");
            this.FirmwareVersion = info.GetString("FirmwareVersion");
            this.ServiceUrl = info.GetString("ServiceUrl");
            this.GdsApiUrl = info.GetString("GdsApiUrl");
            this.ModelName = info.GetString("ModelName");
            this.HardwareVersion = info.GetString("HardwareVersion");
            this.DeviceDescriptionUrl = info.GetString("DeviceDescriptionUrl");
            this.ProductInformation = new ProductInfo();
            this.Tags = new List<string>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Uid and MacAddress can be set only by the constructors. The collection observer pairs
        /// view models with models by Uid.
        /// </summary>
        public string Uid { get; private set; }
        public string EntityName { get; set; }
        public string Type { get; set; }
        public ProductInfo ProductInformation { get; set; }
        public string MacAddress { get; private set; }

        public string FirmwareVersion
        {
            get { return firmwareVersion; }
            set
            {
                firmwareVersion = value;
                // Raises the event on every assignment, even when the value is unchanged.
                OnPropertyChanged("FirmwareVersion");
            }
        }

        public IPAddress Address
        {
            get { return address; }
            set
            {
                address = value;
                OnPropertyChanged("Address");
            }
        }

        public string ServiceUrl { get; set; }
        public string GdsApiUrl { get; set; }
        public string ModelName { get; set; }

        public IDictionary<string, bool> HealthStates
        {
            get { return healthStates; }
            set
            {
                healthStates = value;
                OnPropertyChanged("HealthStates");
            }
        }

        public IEnumerable<string> Tags { get; set; }
        public SystemTypeEnum SystemType { get; set; }
        public string HardwareVersion { get; set; }
        public string DeviceDescriptionUrl { get; set; }
        /// <summary>
        /// True for any non-empty GdsApiUrl; the URL itself is not checked.
        /// </summary>
        public bool HasGds { get { return !string.IsNullOrEmpty(GdsApiUrl); } }

        /// <summary>
        /// Only the "Maintenance" and "10" entries count, and every one of them that is present
        /// must be true. Other keys are ignored. If neither key is present, All over the empty set
        /// returns true. Examples: {Maintenance: true, X: false} gives true, {10: false} gives
        /// false, and null HealthStates gives false.
        /// </summary>
        public bool IsDeviceHealthy()
        {
            return HealthStates != null && HealthStates.Where(hs => hs.Key.Equals("Maintenance") || hs.Key.Equals("10")).All(hs => hs.Value);
        }

        /// <summary>
        /// HealthStates, Tags, ProductInformation and SystemType are not written. Key names must
        /// stay in sync with the protected constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Uid", Uid);
            info.AddValue("Type", Type);
            info.AddValue("MacAddress", MacAddress);
            info.AddValue("Address", Address);
            info.AddValue("EntityName", EntityName);
            info.AddValue("FirmwareVersion", FirmwareVersion);
            info.AddValue("ServiceUrl", ServiceUrl);
            info.AddValue("GdsApiUrl", GdsApiUrl);
            info.AddValue("ModelName", ModelName);
            info.AddValue("HardwareVersion", HardwareVersion);
            info.AddValue("DeviceDescriptionUrl", DeviceDescriptionUrl);
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            // The leading empty line puts the block on a new line when this text follows other log
            // text.
            builder.AppendLine();
            builder.AppendLine("Name: " + ModelName);
            builder.AppendLine("FirmwareVersion: " + FirmwareVersion);
            builder.AppendLine("Type: " + Type);
            builder.AppendLine("Address: " + Address);
            builder.AppendLine("Gds Api: " + GdsApiUrl);
            builder.AppendLine("Service Url: " + ServiceUrl);
            builder.AppendLine("MacAddress: " + MacAddress);
            builder.AppendLine("Device Name: " + EntityName);
            builder.AppendLine("Device decsription url: " + DeviceDescriptionUrl);

            if (HealthStates != null)
            {
                // Each entry is formatted without a line break, so all health entries run together
                // on the last line.
                HealthStates.Foreach(hs => builder.AppendFormat("Healthstate[{0}] = {1}", hs.Key, hs.Value));
            }

            return builder.ToString();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local prevents a NullReferenceException if a subscriber
            // detaches between the check and the call.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
