/*
 * Tests whether an XML element can be parsed and reads any number of raw change attributes from
 * it.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterChangeAttributesParser
    {
        bool CanParse(XElement element);

        IEnumerable<IRawParameterChangeAttributes> Parse(XElement element);
    }
}
