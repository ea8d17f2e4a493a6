/*
 * Contract for one entry in a firmware update list, raising change notifications. It exposes the
 * item model, the chosen catalog item, whether the entry is marked for update and able to update,
 * status, details, an integer progress and a hint. Commands cover firmware choice, project data
 * reset and import, reboot, factory reset and the details popup. Update runs the update as a task,
 * and the reset and reboot methods can also be called directly.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    public interface IFirmwareUpdateItemViewModel : IViewModel, INotifyPropertyChanged
    {
        IFirmwareUpdateItemModel Model { get; }

        IDeviceCatalogItemViewModel SelectedCatalogItem { get; set; }

        bool ObvobexProjectAbleDevice { get; }

        bool IsMarkedForUpdate { get; set; }

        bool IsUpdatable { get; }

        ICommand ShowChooseFirmwareCommand { get; }

        ICommand ProjectDataResetCommand { get; }

        ICommand ProjectImportCommand { get; }

        ICommand RebootCommand { get; }

        ICommand FactoryResetCommand { get; }

        string Status { get; }

        string Details { get; }

        int Progress { get; }

        bool IsDetailsPopupOpen { get; set; }

        ICommand OpenDetailsPopupCommand { get; }

        string Hint {get;} 

        Task Update();

        void ProjectDataResetExecuteAsync();

        void RebootExecuteAsync();

        void FactoryResetExecute();
    }
}
