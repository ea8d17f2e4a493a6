using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Capability;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Device
{
    /// <summary>
    /// Device entry model; a fresh instance has empty strings rather than null for its text
    /// properties, and an empty IP configuration and product info.
    /// </summary>
    public class SelsatiaDeviceModel : EntityModelBase, IDeviceModel
    {
        /// <summary>
        /// Component and constraint names used to look up the data point limit in the capability.
        /// </summary>
        public const string DevicestackConstraints = "devicestack";
        public const string DatapointsPerDevice = "DatapointsPerDevice";

        /// <summary>
        /// The capability instance is fixed for the model's lifetime; callers change its contents,
        /// never replace it.
        /// </summary>
        private readonly IDeviceCapability capability = new DeviceCapability();

        private readonly IList<IIdObject> logicalDeviceIdCollection = new List<IIdObject>();
        private IIpConfiguration ipconfiguration;

        public SelsatiaDeviceModel(IIdObject idObject)
            : base(idObject)
        {
            IpConfiguration = new IpConfiguration();
            EntityName = string.Empty;
            Type = string.Empty;
            DeviceId = string.Empty;
            FirmwareVersion = string.Empty;
            HardwareVersion = string.Empty;
            MacAddress = string.Empty;
            LogicalName = string.Empty;
            IpConfigWasSet = false;
            ProductInformation = new ProductInfo();
            Tags = new List<string>();
        }

        public string DeviceId { get; set; }

        public string MacAddress { get; set; }

        public string FirmwareVersion { get; set; }

        public string HardwareVersion { get; set; }

        public string LogicalName { get; set; }

        /// <summary>
        /// A device counts as paired once it has a non-empty DeviceId; there is no separate stored
        /// flag, so clearing DeviceId unpairs it.
        /// </summary>
        public bool IsPaired
        {
            get { return !string.IsNullOrEmpty(DeviceId); }
        }

        public bool IpConfigWasSet { get; set; }

        public string Type { get; set; }

        public SystemTypeEnum SystemType { get; set; }

        public IEnumerable<string> Tags { get; set; }

        public ProductInfo ProductInformation { get; set; }

        public IIpConfiguration IpConfiguration
        {
            get { return ipconfiguration; }
            set { ipconfiguration = value; }
        }

        public DateTime? IpConfigurationLastChanged { get; set; }

        public bool IsPhysicalDevice { get; set; }

        public IDeviceCapability Capability
        {
            get { return capability; }
        }

        /// <summary>
        /// Read from the devicestack constraint on every call, so it changes when capabilities are
        /// added.
        /// </summary>
        public int MaximumAllowedDataPoints
        {
            get { return Capability.GetComponentContraint<int>(DevicestackConstraints, DatapointsPerDevice); }
        }

        /// <summary>
        /// Only the id of the logical device is kept, not the model; duplicates are not checked.
        /// </summary>
        public void AddLogicalDevice(IDeviceModel logicalDevice)
        {
            logicalDeviceIdCollection.Add(logicalDevice.Id);
        }

        public void AddLogicalDevice(IIdObject logicalDeviceId)
        {
            logicalDeviceIdCollection.Add(logicalDeviceId);
        }

        /// <summary>
        /// Notifies MaximumAllowedDataPoints as well, because that value depends on the capability
        /// contents.
        /// </summary>
        public void AddCapabilities(IDeviceCapability deviceCapability)
        {
            Capability.AddCapabilities(deviceCapability);
            NotifyProperty(() => Capability);
            NotifyProperty(() => MaximumAllowedDataPoints);
        }

        public void SetSystemType(SystemTypeEnum systemType)
        {
            SystemType = systemType;
        }
    }

    /// <summary>
    /// GSM connection settings with automatic configuration and data mode on by default, and no APN
    /// protocol.
    /// </summary>
    public class GsmConfiguration
    {
        public GsmConfiguration()
        {
            AutomaticConfiguration = true;
            DataEnable = true;
            CurrentApnProtocol = ApnProtocol.None;
        }

        /// <summary>
        /// Current selection ( Manual config or Automatic Config). true = Automatic Config
        /// </summary>
        public bool AutomaticConfiguration { get; set; }

        /// <summary>
        /// Gsm network name needed for GPRS connection.
        /// </summary>
        public string APN { get; set; }

        /// <summary>
        /// To select between GPRS and Data mode communication. If false, GPRS communication.
        /// </summary>
        public bool DataEnable { get; set; }

        /// <summary>
        /// Proxy Ip address for the device.
        /// </summary>
        public string ProxyIp { get; set; }

        /// <summary>
        /// Proxy port number for the device.
        /// </summary>
        public string ProxyPort { get; set; }

        /// <summary>
        /// Username required for connecting to the mobile GSM network.
        /// </summary>
        public string UserName { get; set; }
        
        /// <summary>
        ///  Password required for connecting to the mobile GSM network.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// IP address of the server.
        /// </summary>
        public string ServerIp { get; set; }

        /// <summary>
        /// Mobile country code.
        /// </summary>
        public string MCC { get; set; }

        /// <summary>
        /// Mobile network code.
        /// </summary>
        public string MNC { get; set; }

        /// <summary>
        /// Currently selected connection protocol.
        /// </summary>
        public ApnProtocol CurrentApnProtocol{ get; set; }

        /// <summary>
        /// IP address of the Gsm module.
        /// </summary>
        public string GsmModuleIp { get; set; }

        /// <summary>
        /// Port of the Gsm module.
        /// </summary>
        public string GsmModulePort { get; set; }
    }
}
