/*
 * View model contract for picking firmware. It lists the device packages, holds the selected
 * package and the firmware update item, and offers choose and cancel commands.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces
{
    using System.Collections.Generic;
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IChooseFirmwareViewModel
    {
        ICommand CancelCommand { get; }

        ICommand ChooseFirmwareCommand { get; }

        IEnumerable<IDeviceCatalogItemViewModel> DevicePackages { get; }

        IFirmwareUpdateItemViewModel FirmwareUpdateItem { get; }

        IDeviceCatalogItemViewModel SelectedFirmware { get; set; }
    }
}
