/*
 * Declares transfers of XML content from a source into a target element. Some variants also adjust
 * the result to the current template. Each returns the resulting element.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    public interface ITransferService
    {
        XElement Execute(XElement source, XElement target);

        XElement ExecuteAndAdjustToCurrentTemplateWithContent(XElement source, XElement target);

        XElement AdjustToCurrentTemplate(XElement currentObvobexXml, XElement currentDeviceXml);
    }
}
