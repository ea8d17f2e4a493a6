/*
 * View model contract for a firmware update list: the update items, the selected item, a command
 * to start updating, and a query over updateable device packages.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces
{
    public interface IFirmwareUpdateListViewModel
    {
        IViewModelCollection<IFirmwareUpdateItemViewModel> UpdateItems { get; }
        ICommand StartUpdateCommand { get; }
        IFirmwareUpdateItemViewModel SelectedItem { get; set; }
        IDevicePackageCollectionQuery<IPackageInformation> UpdateableDevicePackages { get; }
    }
}
