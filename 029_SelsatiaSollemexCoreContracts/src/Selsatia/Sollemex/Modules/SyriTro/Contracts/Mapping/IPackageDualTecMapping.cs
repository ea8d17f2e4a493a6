namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping
{
    /// <summary>
    /// Pairs a function with its sensor-side and actuator-side channel, each with its classification and style.
    /// </summary>
    public interface IPackageDualTecMapping : Selsatia.Sollemex.Core.Contracts.Package.IPackageModuleSpecificMapping, IMappingInformation
    {
        string FunctionUrn { get; }

        string SensorChannelUrn { get; }

        DualTecChannelClassification SensorChannelClassification { get; }

        string SensorStyleUrn { get; }

        string ActuatorChannelUrn { get; }

        DualTecChannelClassification ActuatorChannelClassification { get; }

        string ActuatorStyleUrn { get; }
    }
}
