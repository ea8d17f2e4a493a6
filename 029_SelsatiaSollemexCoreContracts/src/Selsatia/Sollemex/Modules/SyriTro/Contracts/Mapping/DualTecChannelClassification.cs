namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping
{
    /// <summary>
    /// The role a channel plays in a DualTec sensor/actuator mapping; device packages name it as text.
    /// </summary>
    public enum DualTecChannelClassification
    {
        Sensor,
        Trigger,
        Input,
        MultipurposeInput,
        CommandSensor,
        StatusSensor,
        Actuator,
        Switch,
        Lightstrip,
        Status
    }
}
