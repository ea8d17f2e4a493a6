/*
 * Describes a read-only, change-notifying view model for a physical device. It pairs description
 * labels with display values such as state, firmware, id, MAC and IP address. It also offers a
 * warning icon with its visibility flag, a command to resolve the warning, and the device's
 * connection.
 */
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IAssignedDeviceViewModel : INotifyPropertyChanged
    {
        IPhysicalDeviceModel Model { get; }
        string DescriptionDeviceState { get; }
        string DescriptionFirmwareVersion { get; }
        string DescriptionDeviceId { get; }
        string DescriptionMacAddress { get; }
        string DescriptionIpAddress { get; }
        string DescriptionProductName { get; }
        string DescriptionName { get; }
        string Title { get; }
        bool IsVisible { get; }
        string IconResource{ get; }
        ICommand ResolveWarningCommand { get; }
        string LocalizedDeviceState { get; }
        string FirmwareVersionShort { get; }
        DrawingBrush WarningIcon { get; }
        bool ShowWarningIcon { get; }
        IStatefulDeviceConnection Connection { get; }
        string IpAddress { get; }
    }
}
