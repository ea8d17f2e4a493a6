/*
 * CanParse tests whether an XML host element holds slot definitions, and Parse reads them into raw
 * slot definitions.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawDefinitionSlotsParser
    {
        bool CanParse(XElement slotDefinitionsHostXml);

        IRawSlotsDefinitions Parse(XElement slotDefinitionsHostXml);
    }
}
