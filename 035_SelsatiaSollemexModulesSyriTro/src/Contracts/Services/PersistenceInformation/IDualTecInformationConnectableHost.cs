namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation
{
    using Core.Contracts;
    using Universal.Collections;

    /// <summary>

    /// A device or component whose connectable channels carry dual-technology information.

    /// </summary>
    public interface IDualTecInformationConnectableHost : IWeakEventListenerHost
    {
        bool TryGetConnectableInformation(IChannelConnectorConnectable connectable, out IDualTecInformationConnectable information);
    }
}
