using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation
{
    /// <summary>
    /// Host information for a component; its channels are watched only when they belong to one of
    /// the component's slot channels.
    /// </summary>
    public interface IDualTecInformationComponent : IDualTecInformationConnectableHost
    {
        IComponentModelBase ComponentModel { get; }
    }
}
