using Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning
{
    /// <inheritdoc />
    public interface IConnectionInformation
    {
        IDualTecChannelInformation Actuator { get; }
        IMappingInformation Mapping { get; }
        IDualTecChannelInformation Sensor { get; }
    }
}
