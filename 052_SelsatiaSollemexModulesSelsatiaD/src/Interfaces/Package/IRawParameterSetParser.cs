/*
 * Tests whether a parameter sets XML element can be parsed and reads its raw parameter sets.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterSetParser
    {
        bool CanParse(XElement parameterSetsXml);

        IEnumerable<IRawParameterSet> Parse(XElement parameterSetsXml);
    }
}
