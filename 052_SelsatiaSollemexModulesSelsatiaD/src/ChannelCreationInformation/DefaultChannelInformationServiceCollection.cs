/*
 * Holds one device information collection per catalog item model; the first registration wins and
 * lookups never fail.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelCreationInformation
{
    public class DefaultChannelInformationServiceCollection : IDefaultChannelServiceCollection
    {
        /// <summary>
        /// Keys use the default equality of the model type, since no comparer is passed.
        /// </summary>
        private readonly IDictionary<IDeviceCatalogItemModel, IDeviceInformationCollection> deviceDefaultChannelServices = new Dictionary<IDeviceCatalogItemModel, IDeviceInformationCollection>();

        public IDeviceInformationCollection this[IDeviceCatalogItemModel catalogDevice]
        {
            get
            {
                if (deviceDefaultChannelServices.ContainsKey(catalogDevice))
                {
                    return deviceDefaultChannelServices[catalogDevice];
                }

                // An unknown model gets a fresh empty collection that is not stored, so nothing
                // added to it is kept here.
                return new DeviceInformationCollection();
            }
        }

        public void CreateDefaultChannelInformation(IDeviceCatalogItemModel catalogItemModel, IDeviceInformationCollection defaultChannels)
        {
            // A later call for a model already present is ignored without error, and the first
            // collection stays.
            if (!deviceDefaultChannelServices.ContainsKey(catalogItemModel))
            {
                deviceDefaultChannelServices.Add(catalogItemModel, defaultChannels);
            }
        }
    }
}
