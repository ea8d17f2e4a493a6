using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation
{
    /// <summary>
    /// Tracks the slot-bearing components of one sub-device so that connectable lookups can fall
    /// through from the device's own channel mappings to those of its components.
    /// </summary>
    public interface IDualTecInformationDevice : IDualTecInformationConnectableHost
    {
        ISubDeviceModel SubDeviceModel { get; }
    }
}
