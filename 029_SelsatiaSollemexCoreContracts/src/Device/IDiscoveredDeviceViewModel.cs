/*
 * Presents a discovered device as a drag source. It exposes the model, entity name and a drag-drop
 * message, display strings for type, names, IP and MAC address and firmware version, and a
 * visibility flag.
 */
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Version;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDiscoveredDeviceViewModel : IDragSource
    {
        IDiscoveredDeviceModel Model { get; }
        string EntityName { get; }
        string DragDropMessage { get; }
        string DeviceInformation { get; }
        string DescriptionType { get; }
        string DescriptionLogicalDeviceName { get; }
        string DescriptionProductName { get; }
        string DescriptionIpAddress { get; }
        string DescriptionMacAddress { get; }
        string DescriptionFirmwareVersion { get; }
        bool IsVisible { get; }
        string FirmwareVersionShort { get; }
    }
}
