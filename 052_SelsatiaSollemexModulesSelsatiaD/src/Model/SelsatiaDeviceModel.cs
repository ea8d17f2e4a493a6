/*
 * Holds the state of one device: identity and naming strings, IP settings, pairing and online
 * flags, and a capability object from which the datapoint limit is derived. Only
 * IsSearchingForDiscovery and IsOffline raise change notifications from their setters. The plain
 * auto-properties rely on callers such as the parser's UpdateProperties, and AddCapabilities
 * notifies for the capability and for the limit derived from it.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Model
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Device.Capability;
    using Selsatia.Sollemex.Core.Device;
    using Selsatia.Sollemex.Universal.Interfaces;
    using log4net;

    public class SelsatiaDeviceModel : ModelBase, IDeviceModel
    {
        /// <summary>
        /// The component name and constraint name under which MaximumAllowedDataPoints looks up its
        /// limit in the capability.
        /// </summary>
        public const string DevicestackConstraints = "devicestack";

        public const string DatapointsPerDevice = "DatapointsPerDevice";

        private static readonly ILog Log = LogManager.GetLogger(typeof(SelsatiaDeviceModel));

        /// <summary>
        /// Created once and never replaced. Parsers clear and refill this same instance, so
        /// references to Capability stay valid.
        /// </summary>
        private readonly IDeviceCapability capability = new DeviceCapability();

        private readonly IList<IIdObject> logicalDeviceIdCollection = new List<IIdObject>();

        private bool isSearchingForDiscovery;

        private bool isOffline;

        private IIpConfiguration ipconfiguration;

        public SelsatiaDeviceModel(IIdObject idObject)
            : base(idObject)
        {
            // Every string starts as empty, not null, and the IP configuration and product
            // information start as new objects, so readers such as the parser's Serialize can
            // dereference them at once.
            this.IpConfiguration = new IpConfiguration();
            this.EntityName = string.Empty;
            this.Type = string.Empty;
            this.DeviceId = string.Empty;
            this.FirmwareVersion = string.Empty;
            this.HardwareVersion = string.Empty;
            this.MacAddress = string.Empty;
            this.LogicalName = string.Empty;
            this.IpConfigWasSet = false;
            this.ProductInformation = new ProductInfo();
        }

        public string EntityName { get; set; }

        public string DeviceId { get; set; }

        public string MacAddress { get; set; }

        public string FirmwareVersion { get; set; }

        public string HardwareVersion { get; set; }

        public string LogicalName { get; set; }

        public bool IsSearchingForDiscovery
        {
            get
            {
                return this.isSearchingForDiscovery;
            }

            set
            {
                // The event is raised only on an actual change; assigning the current value again
                // does nothing.
                if (this.isSearchingForDiscovery != value)
                {
                    this.isSearchingForDiscovery = value;
                    this.RaisePropertyChanged(() => this.IsSearchingForDiscovery);
                }
            }
        }

        public bool IsPaired
        {
            get
            {
                // Pairing is derived, not stored: a device counts as paired once DeviceId is
                // non-empty, and both null and empty mean unpaired.
                return !string.IsNullOrEmpty(this.DeviceId);
            }
        }

        public bool IsOffline
        {
            get
            {
                return this.isOffline;
            }

            set
            {
                // The same change-only rule as above applies; a real change is also logged at
                // debug and info level together with the MAC address.
                if (this.isOffline != value)
                {
                    this.isOffline = value;
                    this.RaisePropertyChanged(() => this.IsOffline);
                    Log.DebugFormat("devicemodel offline state: " + this.isOffline + " hashcode: " + this.GetHashCode() + " device id: " + this.DeviceId);

                    Log.InfoFormat(
                        "decvice offline state changed: [Mac:{0} now:{1}]",
                        this.MacAddress,
                        this.isOffline ? "offline" : "online");
                }
            }
        }

        public bool IpConfigWasSet { get; set; }

        public string Type { get; set; }

        public ProductInfo ProductInformation { get; set; }

        public IIpConfiguration IpConfiguration
        {
            get
            {
                return this.ipconfiguration;
            }

            set
            {
                this.ipconfiguration = value;
            }
        }

        public DateTime? IpConfigurationLastChanged { get; set; }

        public bool IsPhysicalDevice { get; set; }

        public IDeviceCapability Capability
        {
            get
            {
                return this.capability;
            }
        }

        public int MaximumAllowedDataPoints
        {
            get
            {
                // Derived on every read from the DatapointsPerDevice constraint of the devicestack
                // component, so it changes whenever capabilities are added.
                return this.Capability.GetComponentContraint<int>(DevicestackConstraints, DatapointsPerDevice);
            }
        }

        public void AddLogicalDevice(IDeviceModel logicalDevice)
        {
            // Only the id of the logical device is kept, and duplicates are not checked.
            this.logicalDeviceIdCollection.Add(logicalDevice.Id);
        }

        public void AddLogicalDevice(IIdObject logicalDeviceId)
        {
            this.logicalDeviceIdCollection.Add(logicalDeviceId);
        }

        public void AddCapabilities(IDeviceCapability deviceCapability)
        {
            this.Capability.AddCapabilities(deviceCapability);
            // Both properties are announced because MaximumAllowedDataPoints is computed from the
            // capability just extended.
            this.NotifyProperty(() => this.Capability);
            this.NotifyProperty(() => this.MaximumAllowedDataPoints);
        }
    }
}
