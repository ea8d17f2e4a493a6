namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation
{
    using System.Collections.Generic;
    using Contracts.Mapping;

    /// <summary>
    /// Works out which dual-technology mappings match this channel as sensor or actuator, using its
    /// channel and style URNs.
    /// </summary>
    public interface IDualTecInformationConnectable
    {
        IDualTecChannelInformation ChannelInformation { get; }
        IEnumerable<IPackageDualTecMapping> ActuatorMappings { get; }
        IEnumerable<IPackageDualTecMapping> SensorMappings { get; }
    }
}
