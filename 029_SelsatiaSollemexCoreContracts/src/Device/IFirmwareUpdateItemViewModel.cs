/*
 * Contract for a view model of one firmware-update entry. It exposes the underlying model, the
 * chosen catalog package and the list of selectable catalog entries. It also carries status,
 * details, hint and progress values, and commands for device actions such as reboot, resets,
 * project import or upload, and password change. Update, reboot and the resets are also offered as
 * awaitable methods, so callers can run them without going through the command objects. Property
 * changes are announced through INotifyPropertyChanged, so bound views can follow Status, Progress
 * and similar values.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IFirmwareUpdateItemViewModel : IViewModel, INotifyPropertyChanged
    {
        IFirmwareUpdateItemModel Model { get; }
        IPackageInformation SelectedCatalogItem { get; set; }
        bool IsMarkedForUpdate { get; set; }
        ICommand SelectFirmwareCommand { get; }
        ICommand ProjectDataResetCommand { get; }
        ICommand ProjectImportCommand { get; }
        ICommand RebootCommand { get; }
        ICommand FactoryResetCommand { get; }
        ICommand ConfigurationResetCommand { get; }
        string Status { get; }
        string Details { get; }
        int Progress { get; }
        bool IsDetailsPopupOpen { get; set; }
        bool CanUpdate { get; }
        ICommand OpenDetailsPopupCommand { get; }
        string Hint { get; }
        ICommand ChangePasswordCommand { get; }
        bool IsPasswordDevice { get; }
        ICommand ProjectUploadCommand { get; }
        bool ReleaseNotesAvailable { get; }
        ICommand ShowReleaseNotesCommand { get; }
        /// <summary>
        /// Candidate catalog entries as view models, while SelectedCatalogItem holds an
        /// IPackageInformation rather than one of these view models.
        /// </summary>
        SelsatiaObservableCollection<IFirmwareUpdateCatalogViewModel> AvailableCatalogItems { get; }
        Task UpdateAsync();
        Task ProjectDataResetExecuteAsync();
        Task RebootExecuteAsync();
        Task FactoryResetExecuteAsync();
        Task ConfigurationResetExecuteAsync();
    }
}
