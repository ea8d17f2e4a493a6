/*
 * Describes a document holding a settable logical device name and device type.
 */
namespace Selsatia.Service.Configuration.Xml.Entity
{
    public interface IDeviceDocument : IDocument
    {
        string LogicalDeviceName { get; set; }

        string DeviceType { get; set; }
    }
}
