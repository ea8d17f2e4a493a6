using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures
{
    public interface IRawFeatureDefinitionsParser
    {
        /// <summary>
        /// Check the document with CanParse before calling Parse.
        /// </summary>
        bool CanParse(XDocument document);

        IRawFeatureDefinitions Parse(XDocument document);
    }
}
