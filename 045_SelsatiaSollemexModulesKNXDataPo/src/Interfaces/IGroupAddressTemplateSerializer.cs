/*
 * Turns one group address info template into a single XML element.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    public interface IGroupAddressTemplateSerializer
    {
        XElement Serialize(IGroupAddressInfo groupaddressTemplate);
    }
}
