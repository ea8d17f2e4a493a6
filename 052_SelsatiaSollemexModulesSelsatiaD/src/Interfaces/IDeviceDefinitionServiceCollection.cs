/*
 * Contract that either fetches the device definition service for a catalog device or creates one
 * from a catalog model and a set of definitions.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Interfaces.DataPoints;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.Interface;

    public interface IDeviceDefinitionServiceCollection
    {
        IDeviceDefinitionService GetChannelService(IDeviceCatalogItemModel device);

        IDeviceDefinitionService CreateChannelService(IDeviceCatalogItemModel model, IDefinitions definitions);
    }
}
