/*
 * Tests whether an XML element can be parsed and reads any number of raw parameter models from it.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterParser
    {
        bool CanParse(XElement element);

        IEnumerable<IRawParameterModelBase> Parse(XElement element);
    }
}
