/*
 * Mutable UI model for one device in a firmware update run, raising property change notifications.
 * It holds device details, the target package, status, progress and the running Task in Worker.
 * DeviceId, MacAddress, TargetFirmwareMatchesCurrentFirmware and HasError are get-only, so callers
 * cannot set them through this interface.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    ///     UI Controller Model for the firmware update progress list.
    /// </summary>
    public interface IFirmwareUpdateItemModel : INotifyPropertyChanged
    {
        string DeviceName { get; set; }

        Version FirmwareVersion { get; set; }

        string HardwareVersion { get; set; }

        string Type { get; set; }

        string DeviceId { get; }

        string MacAddress { get; }

        bool IsUpdateable { get; set; }

        IFirmwareUpdateStatus Status { get; set; }

        Task Worker { get; set; }

        IPackageInformation TargetPackage { get; set; }

        IProgress Progress { get; set; }

        string ProductName { get; set; }

        IPAddress IpAddress { get; set; }

        IDiscoveredDeviceModel DiscoveredDeviceModel { get; set; }

        bool TargetFirmwareMatchesCurrentFirmware { get; }

        bool HasError { get; }
    }
}
