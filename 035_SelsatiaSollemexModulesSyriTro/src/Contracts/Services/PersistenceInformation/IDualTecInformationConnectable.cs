namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Contracts.Mapping;
    using Contracts.Services;
    using Contracts.Services.PersistenceInformation;
    using Core.Contracts;
    using Universal.Extensions;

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
