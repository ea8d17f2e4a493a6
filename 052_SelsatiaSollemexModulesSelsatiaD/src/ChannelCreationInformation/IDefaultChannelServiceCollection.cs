/*
 * Contract that looks up the default channel information stored for a catalog device, and records
 * new default channel information for a catalog item.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelCreationInformation
{
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IDefaultChannelServiceCollection
    {
        IDeviceInformationCollection this[IDeviceCatalogItemModel catalogDevice] { get; }

        void CreateDefaultChannelInformation(IDeviceCatalogItemModel catalogItemModel, IDeviceInformationCollection defaultChannels);
    }
}
