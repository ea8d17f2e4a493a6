namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    /// <summary>
    /// Parses the parameters of components and channel templates, with their configuration timing attributes.
    /// </summary>
    public interface IRawComponentParameterParser : IRawParameterParser
    {
    }
}
