/*
 * Contract that parses an XML document into a device package description.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    using System.Xml.Linq;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.DevicePackageParser;

    public interface IDevicePackageDescriptionParser
    {
        DevicePackageDecription Parse(XDocument document);
    }
}
