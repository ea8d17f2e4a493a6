/*
 * Declares how XML is built and filled from a source element. One call creates a new XML from
 * source and target. The others transfer content into a result, selecting paths through a path
 * table or an explicit list.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    public interface IXmlContentTransfer
    {
        XElement CreateNewXml(
            XElement source,
            XElement target,
            IXmlPathTable xmlPathTable);

        XElement Transfer(
            XElement source,
            XElement result,
            IXmlPathTable xmlPathTable);

        XElement Transfer(
            XElement source,
            XElement result,
            IEnumerable<string> paths);
    }
}
