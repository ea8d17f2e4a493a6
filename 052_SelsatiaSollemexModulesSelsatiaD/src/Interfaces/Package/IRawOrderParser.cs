/*
 * Tests whether an XML element can be parsed and reads it into a raw order model.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawOrderParser
    {
        bool CanParse(XElement element);

        IRawOrderModel Parse(XElement element);
    }
}
