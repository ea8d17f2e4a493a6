/*
 * Builds a DiscoveredDeviceModel from parsed SSDP event data. When the optional collaborators were
 * supplied, it also adds tags derived from the device type and product information. The
 * parameterless constructor leaves both collaborators null, so its models carry only the SSDP
 * fields, with Tags null.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Tags;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Models
{
    public class DiscoveredDeviceModelFactory : IDiscoveredDeviceModelFactory
    {
        private readonly IProductInformationService productInformationService;
        private readonly ITagFactory tagFactory;

        public DiscoveredDeviceModelFactory()
        {
        }

        public DiscoveredDeviceModelFactory(IProductInformationService productInformationService, ITagFactory factory)
        {
            this.productInformationService = productInformationService;
            this.tagFactory = factory;
        }

        public IDiscoveredDeviceModel Create(ISsdpEventArgs value)
        {
            // DeviceId becomes the model's Uid and LogicalDeviceName its EntityName. The
            // health-state dictionary instance is stored as given.
            var newModel = new DiscoveredDeviceModel(value.DeviceId, value.DeviceType, value.MacAddress, value.Address,
                                                        value.LogicalDeviceName, value.FirmwareVersion, value.ServiceUrl, value.GdsApiUrl, value.ModelName,
                                                        value.HardwareVersion, value.HealthStates, value.DeviceDescriptionUrl);
            if (this.tagFactory != null)
            {
                newModel.Tags = this.tagFactory.GetTagObjectsFromDeviceType(value.DeviceType);
            }

            if (this.productInformationService != null)
            {
                // Runs after tags are assigned, so the product service sees the model with its
                // tags already set.
                this.productInformationService.FetchProductInformation(newModel);
            }

            return newModel;

        }
    }
}
