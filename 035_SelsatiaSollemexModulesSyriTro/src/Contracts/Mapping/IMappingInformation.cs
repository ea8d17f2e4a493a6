using System;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping
{
    /// <summary>
    /// Internal representation of a function mapping when commissioning.
    /// </summary>
    public interface IMappingInformation
    {
        string FunctionUrn { get; }
        DualTecChannelClassification ActuatorChannelClassification { get; }
        DualTecChannelClassification SensorChannelClassification { get; }
        int GetHashCode();
    }
}
