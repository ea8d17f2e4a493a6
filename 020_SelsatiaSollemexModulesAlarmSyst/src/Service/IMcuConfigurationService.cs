/*
 * Serializes a physical device model into an XML document.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Service
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using System.Xml.Linq;
   
    public interface IMcuConfigurationService
    {
        XDocument Serialize(IPhysicalDeviceModel device);
    }
}
