using System.Collections.Generic;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Looks up dual-technology mappings in the device package named by a package id and filters them
    /// by sensor or actuator channel and style.
    /// </summary>
    public interface IDualTecMappingService
    {
        IEnumerable<IPackageDualTecMapping> GetSensorMappings(string packageId, string channelUrn, string styleUrn);
        IEnumerable<IPackageDualTecMapping> GetActuatorMappings(string packageId, string channelUrn, string styleUrn);
        bool IsSensor(string channelUrn, string styleUrn, IPackageDualTecMapping mapping);
        bool IsActuator(string channelUrn, string styleUrn, IPackageDualTecMapping mapping);
    }
}
