/*
 * Caches one IDeviceDefinitionService per catalog item model and creates it through an injected
 * factory delegate. CreateChannelService must run for a model before GetChannelService can return
 * its service.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces.DataPoints;
using Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.Interface;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.ViewModels;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService
{
    public class DeviceDefinitionServiceCollection : IDeviceDefinitionServiceCollection
    {
        private readonly IDictionary<IDeviceCatalogItemModel, IDeviceDefinitionService> deviceChannelServices;
        /// <summary>
        /// Called with the definitions first and the model second, matching the Func signature.
        /// </summary>
        private readonly Func<IDefinitions, IDeviceCatalogItemModel, IDeviceDefinitionService> createChannelService;

        public DeviceDefinitionServiceCollection (Func<IDefinitions, IDeviceCatalogItemModel, IDeviceDefinitionService> createChannelService)
        {
            // Keys are matched with DeviceCatalogItemModelComparer, so two model instances it
            // treats as equal share one service.
            deviceChannelServices = new Dictionary<IDeviceCatalogItemModel, IDeviceDefinitionService>(new DeviceCatalogItemModelComparer());
            this.createChannelService = createChannelService;
        }

        public IDeviceDefinitionService GetChannelService(IDeviceCatalogItemModel device)
        {
            // The dictionary indexer throws KeyNotFoundException for a model that has not been
            // created yet.
            return deviceChannelServices[device];
        }

        public IDeviceDefinitionService CreateChannelService(IDeviceCatalogItemModel model, IDefinitions definitions)
        {
            // The delegate runs only on the first call for a model. Later calls return the cached
            // service and ignore the definitions they pass.
            if (deviceChannelServices.ContainsKey(model) == false)
            {
                var channelService = createChannelService(definitions, model);
                deviceChannelServices.Add(model, channelService);
                return channelService;
            }
            return GetChannelService(model);
        }
    }
}
