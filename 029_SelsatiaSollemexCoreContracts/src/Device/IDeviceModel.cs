/*
 * Describes a configured device: identity and network settings, pairing state, whether it is
 * physical, its capabilities and data point limit. It also has operations to attach logical
 * devices and merge in capabilities.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Version;
    using System;
    using System.ComponentModel;

    public interface IDeviceModel : IDeviceInfo, IProduct, IDeviceBase, IObservableServiceObject, INotifyPropertyChanged, ITaggedObject, IGdsObject
    {
        string DeviceId { get; set; }

        string MacAddress { get; set; }

        bool IsPaired { get; }

        bool IpConfigWasSet { get; set; }

        IIpConfiguration IpConfiguration { get; set; }

        DateTime? IpConfigurationLastChanged { get; set; }

        bool IsPhysicalDevice { get; set; }

        /// <summary>
        /// provides associated capabilities
        /// </summary>
        Selsatia.Sollemex.Core.Contracts.Device.Capability.IDeviceCapability Capability { get; }

        /// <summary>
        /// defines how many DPs the associated gateway can hold/offer
        /// </summary>
        int MaximumAllowedDataPoints { get; }

        /// <summary>
        /// Two overloads let a logical device be attached either as a full model or by its id
        /// object alone.
        /// </summary>
        void AddLogicalDevice(IDeviceModel logicalDevice);

        void AddLogicalDevice(IIdObject logicalDeviceId);

        /// <summary>
        /// Takes the same capability contract that Capability exposes, so another device's
        /// capabilities can be passed in directly.
        /// </summary>
        void AddCapabilities(Selsatia.Sollemex.Core.Contracts.Device.Capability.IDeviceCapability deviceCapability);

        void SetSystemType(SystemTypeEnum systemType);
    }
}
