namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping
{
    /// <summary>
    /// A function mapping as commissioning compares it: its function and the classifications of its two channels.
    /// </summary>
    public interface IMappingInformation
    {
        string FunctionUrn { get; }

        DualTecChannelClassification ActuatorChannelClassification { get; }

        DualTecChannelClassification SensorChannelClassification { get; }
    }
}
