/*
 * Pairs a function URN with one sensor channel and one actuator channel, each described by a
 * channel URN, a DualTecChannelClassification and a style URN. Values are set inside this assembly
 * and read through IPackageDualTecMapping.
 */
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
    public class PackageDualTecMapping : IPackageDualTecMapping
    {
        public string                                       FunctionUrn                     { get; internal set; }
        
        public string                                       SensorChannelUrn                { get; internal set; }
        public DualTecChannelClassification                 SensorChannelClassification     { get; internal set; }
        public string                                       SensorStyleUrn                  { get; internal set; }

        public string                                       ActuatorChannelUrn              { get; internal set; }
        public DualTecChannelClassification                 ActuatorChannelClassification   { get; internal set; }
        public string                                       ActuatorStyleUrn                { get; internal set; }
    }
}
