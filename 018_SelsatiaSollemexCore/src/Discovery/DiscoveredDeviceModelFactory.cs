/*
 * Builds discovered device models from SSDP event data. It copies the event's fields into a new
 * DiscoveredDeviceModel and, when a product information service was supplied, passes the model to
 * that service before returning it.
 */
namespace Selsatia.Sollemex.Core.Discovery
{
    using ConfigurationServiceClient.Contracts;
    using Contracts;
    using Contracts.Device;
    using Contracts.Discovery;
    using System;

    public class DiscoveredDeviceModelFactory : IDiscoveredDeviceModelFactory
    {
        private readonly IProductInformationService productInformationService;

        public DiscoveredDeviceModelFactory()
        {
        }

        public DiscoveredDeviceModelFactory(IProductInformationService productInformationService)
        {
            this.productInformationService = productInformationService;
        }

        /// <summary>
        /// Some field names differ between the two types: DeviceId becomes the uid, FriendlyName
        /// becomes the entity name and LogicalDeviceName becomes the logical name.
        /// </summary>
        public IDiscoveredDeviceModel Create(ISsdpEventArgs value)
        {
            // A null or empty firmware version leaves Version 0.0. A malformed non-empty string
            // makes Version.Parse throw, and no model is created.
            var version = new Version();

            // FirmwareVersion is not required property for discovered devices.
            if (!string.IsNullOrEmpty(value.FirmwareVersion))
            {
                version = Version.Parse(value.FirmwareVersion);
            }

            var discoveredDeviceModel = new DiscoveredDeviceModel(value.DeviceId,
                value.DeviceType,
                value.MacAddress,
                value.Address,
                value.FriendlyName,
                version,
                value.ServiceUrl,
                value.GdsApiUrl,
                value.ModelName,
                value.HardwareVersion,
                value.HealthStates,
                value.DeviceDescriptionUrl,
                value.PresentationUrl,
                value.LogicalDeviceName);
            // With the parameterless constructor the service is null, so this step is skipped and
            // the model keeps its empty ProductInfo.
            this.productInformationService?.FetchProductInformation(discoveredDeviceModel);
            return discoveredDeviceModel;
        }
    }
}
