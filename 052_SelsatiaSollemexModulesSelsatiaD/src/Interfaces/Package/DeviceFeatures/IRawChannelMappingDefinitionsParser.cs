using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures
{
    public interface IRawChannelMappingDefinitionsParser
    {
        /// <summary>
        /// Check the document with CanParse before calling Parse.
        /// </summary>
        bool CanParse(XDocument document);

        IRawChannelMappingDefinitions Parse(XDocument document);
    }
}
