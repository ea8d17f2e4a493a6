/*
 * Generic document parser: CanParse checks an XDocument, and Parse reads one covariant T from it.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParserBase<out T> where T : class
    {
        bool CanParse(XDocument document);

        T Parse(XDocument document);
    }
}
