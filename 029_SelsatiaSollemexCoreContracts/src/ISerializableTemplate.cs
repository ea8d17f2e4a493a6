/*
 * Produces an XML node that represents a template.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ISerializableTemplate
    {
        XNode Serialize();
    }
}
