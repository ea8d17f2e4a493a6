/*
 * Tests whether an XML document can be parsed and reads RawDualTecMappings from it.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawDualTecMappingsParser
    {
        bool CanParse(XDocument document);

        RawDualTecMappings Parse(XDocument document);
    }
}
