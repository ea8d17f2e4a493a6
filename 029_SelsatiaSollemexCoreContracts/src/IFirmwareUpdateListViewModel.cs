/*
 * Contract for a firmware update list: it exposes the update items with a settable selected item,
 * a command that starts the update, and a query over updateable device packages.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IFirmwareUpdateListViewModel
    {
        IViewModelCollection<IFirmwareUpdateItemViewModel> UpdateItems { get; }
        ICommand StartUpdateCommand { get; }
        IFirmwareUpdateItemViewModel SelectedItem { get; set; }
        IDevicePackageCollectionQuery<IPackageInformation> UpdateableDevicePackages { get; }
    }
}
