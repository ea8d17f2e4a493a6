/*
 * Keeps one channel service per catalog item, built on demand by an injected factory delegate.
 * CreateChannelService must run for a model before GetChannelService, whose indexer throws
 * KeyNotFoundException for a model that was never added. Keys are compared with
 * DeviceCatalogItemModelComparer, so separate model instances that the comparer treats as equal
 * share one service.
 */
using System;
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.Interface;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService
{
    public class ChannelServiceCollection : IChannelServiceCollection
    {
        private readonly Func<IDefinitions, IDeviceCatalogItemModel, IDeviceChannelService> createChannelService;
        private readonly IDictionary<IDeviceCatalogItemModel, IDeviceChannelService> deviceChannelServices;
        private IEqualityComparer<IDeviceCatalogItemModel> deviceComparer;

        public ChannelServiceCollection(Func<IDefinitions, IDeviceCatalogItemModel, IDeviceChannelService> createChannelService)
        {
            deviceChannelServices = new Dictionary<IDeviceCatalogItemModel, IDeviceChannelService>(new DeviceCatalog.ViewModels.DeviceCatalogItemModelComparer());
            this.createChannelService = createChannelService;
        }

        public IDeviceChannelService GetChannelService(IDeviceCatalogItemModel device)
        {
            return deviceChannelServices[device];
        }

        public void CreateChannelService(IDeviceCatalogItemModel model, IDefinitions definitions)
        {
            // A later call for an equal model keeps the first service and ignores the new
            // definitions.
            if (deviceChannelServices.ContainsKey(model) == false)
            {
                IDeviceChannelService channelService = createChannelService(definitions, model);
                deviceChannelServices.Add(model, channelService);
            }
        }
    }
}
