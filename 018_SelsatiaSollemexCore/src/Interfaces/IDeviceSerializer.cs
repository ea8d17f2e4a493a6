/*
 * Contract that turns device information into an XML element.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Interfaces
{
    public interface IDeviceSerializer
    {
        XElement Execute(IDeviceInfo model);
    }
}
