/*
 * Contract that parses an XML document into a device plug-in description.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    using System.Xml.Linq;

    using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.DevicePackageParser;

    public interface IDevicePluginParser
    {
        DevicePlugin Parse(XDocument xml);
    }
}
