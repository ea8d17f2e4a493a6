using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning
{
    /// <summary>
    /// A connection of a sensor and an actuator channel through a function mapping, as commissioning creates it.
    /// </summary>
    public interface IConnectionInformation
    {
        IDualTecChannelInformation Actuator { get; }
        IMappingInformation Mapping { get; }
        IDualTecChannelInformation Sensor { get; }
    }
}
