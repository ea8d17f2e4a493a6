/*
 * Generic parser: a CanParse check, and a Parse that returns one T from an XML element.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawElementParserBase<T> where T : class
    {
        bool CanParse(XElement element);

        T Parse(XElement element);
    }
}
