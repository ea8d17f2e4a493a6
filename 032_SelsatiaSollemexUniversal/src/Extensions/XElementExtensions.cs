/*
 * Deep-copies an element by reading it through an XmlReader into a new XElement, so the copy has
 * no parent and shares no nodes.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class XElementExtensions
    {
        public static XElement CreateCopy(this XElement xml)
        {
            XElement newXml;
            using (var reader = xml.CreateReader())
            {
                newXml = XElement.Load(reader);
            }
            return newXml;
        }
    }
}
