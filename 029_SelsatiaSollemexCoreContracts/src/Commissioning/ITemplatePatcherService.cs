/*
 * Contract for filling an XML element's missing nodes and values from another element that carries
 * extra ones.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface ITemplatePatcherService
    {
        void AddMissingNodesAndValues(XElement elementWithExtraNodes, XElement elementWithMissingNodes);
    }
}
