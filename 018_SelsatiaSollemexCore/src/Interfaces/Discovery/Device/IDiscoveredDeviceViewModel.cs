/*
 * Declares a drag-source view model around a discovered device model, exposing display strings, a
 * visibility flag and a short firmware version.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Interfaces.Discovery.Device
{
    public interface IDiscoveredDeviceViewModel : IDragSource
    {
        /// <summary>
        /// The discovered device this view model presents; every member of this interface is
        /// read-only.
        /// </summary>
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
