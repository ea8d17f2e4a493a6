/*
 * Generic parser over any number of XML elements, with a CanParse check and a Parse that yields a
 * sequence of covariant T.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawElementsParserBase<out T> where T : class
    {
        bool CanParse(params XElement[] elements);

        IEnumerable<T> Parse(params XElement[] elements);
    }
}
