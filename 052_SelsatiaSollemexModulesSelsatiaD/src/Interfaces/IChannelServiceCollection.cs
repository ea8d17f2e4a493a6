namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.DataPoints.Interfaces;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.Interface;

    /// <summary>
    /// Builds and caches channel services per catalog device; CreateChannelService must run before
    /// GetChannelService.
    /// </summary>
    public interface IChannelServiceCollection
    {
        IDeviceChannelService GetChannelService(IDeviceCatalogItemModel device);

        /// <summary>
        /// Erzeugt den kompletten ChannelService.
        /// <para>Liest die KO Objekte aus der Config Datei aus.</para>
        /// <para>Liest die FunctionBlock Objekte aus der Definition Datei aus.</para>
        /// </summary>
        void CreateChannelService(IDeviceCatalogItemModel model, IDefinitions definitions);
    }
}
