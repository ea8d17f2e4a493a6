using System.Xml.Linq;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawDeviceDefinitionParser
    {
        /// <summary>
        /// Check the document with CanParse before calling Parse.
        /// </summary>
        bool CanParse(XDocument document);

        RawDeviceDefinitionModel Parse(XDocument document);
    }
}
