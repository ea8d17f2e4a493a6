namespace Selsatia.Sollemex.Core.Contracts.Device.Capability
{
    using Selsatia.Sollemex.Core.Contracts.Discovery;

    /// <summary>
    /// Defines the device capability service.
    /// </summary>
    public interface IDeviceCapabilityService
    {
        /// <summary>
        /// Returns nothing, so any outcome must be recorded on the model itself or signalled by
        /// exception.
        /// </summary>
        void IsSupported(IDiscoveredDeviceModel model);

        /// <summary>
        /// Overload for a catalog item instead of a discovered device.
        /// </summary>
        void IsSupported(IDeviceCatalogItemModel model);

        /// <summary>
        /// Gets the capabilities of the associated gateway.
        /// If the gateway is not available, the default caps will be returned.
        /// </summary>
        /// <param name="deviceId">the desired id</param>
        /// <returns>the device capabilities</returns>
        /// <exception cref="System.ArgumentNullException" />
        IDeviceCapability Get(string deviceId);

        /// <summary>
        /// Gets the capabilities of the associated gateway.
        /// </summary>
        /// <param name="deviceCatalogItemModel">the catalog item of the desired gateway</param>
        /// <returns>the device capabilities</returns>
        /// <exception cref="System.ArgumentNullException" />
        IDeviceCapability Get(IDeviceCatalogItemModel deviceCatalogItemModel);
    }

}
