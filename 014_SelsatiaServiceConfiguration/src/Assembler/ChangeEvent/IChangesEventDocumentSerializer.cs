/*
 * Declares turning a changes-event document into one XML element.
 */
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Assembler.ChangeEvent
{
    public interface IChangesEventDocumentSerializer
    {
        XElement Serialize(IChangesEventDocument document);
    }
}
