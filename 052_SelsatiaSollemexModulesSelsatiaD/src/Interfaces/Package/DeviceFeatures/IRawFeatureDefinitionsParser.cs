namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures
{
    public interface IRawFeatureDefinitionsParser : IRawParserBase<IRawFeatureDefinitions>
    {
    }
}
