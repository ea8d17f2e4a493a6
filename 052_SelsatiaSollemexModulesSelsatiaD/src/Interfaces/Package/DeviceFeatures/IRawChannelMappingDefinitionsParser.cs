namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures
{
    public interface IRawChannelMappingDefinitionsParser : IRawParserBase<IRawChannelMappingDefinitions>
    {
    }
}
