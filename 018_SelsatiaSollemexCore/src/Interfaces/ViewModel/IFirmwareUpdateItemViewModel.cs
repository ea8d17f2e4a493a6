using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    /// View model for one device in a firmware update; Update runs the update as a Task.
    /// </summary>
    public interface IFirmwareUpdateItemViewModel : IViewModel, INotifyPropertyChanged
    {
        IFirmwareUpdateItemModel Model { get; }

        /// <summary>
        /// The catalog item that holds the chosen target firmware.
        /// </summary>
        IDeviceCatalogItemViewModel SelectedCatalogItem { get; set; }

        /// <summary>
        /// The user marks this item for update; IsUpdatable says whether an update is possible at
        /// all.
        /// </summary>
        bool IsMarkedForUpdate { get; set; }

        /// <summary>
        /// Read-only; separate from IsMarkedForUpdate.
        /// </summary>
        bool IsUpdatable { get; }

        /// <summary>
        /// Opens the window for choosing a firmware version.
        /// </summary>
        ICommand ShowChooseFirmwareCommand { get; }

        /// <summary>
        /// Reboots the device.
        /// </summary>
        ICommand RebootCommand { get; }

        /// <summary>
        /// Resets the device to factory settings.
        /// </summary>
        ICommand FactoryResetCommand { get; }

        /// <summary>
        ///     Gets the state is updating.
        /// </summary>
        /// <value>The state is updating.</value>
        string Status { get; }

        /// <summary>
        ///     Gets the update status.
        /// </summary>
        /// <value>The update status.</value>
        string Details { get; }

        /// <summary>
        ///     Gets the device progress.
        /// </summary>
        /// <value>The device progress.</value>
        int Progress { get; }

        /// <summary>
        /// Opened by OpenDetailsPopupCommand and also settable from the view.
        /// </summary>
        bool IsDetailsPopupOpen { get; set; }

        /// <summary>
        /// Opens the details popup.
        /// </summary>
        ICommand OpenDetailsPopupCommand { get; }

        /// <summary>
        /// Gets the hint to show to the user.
        /// </summary>
        string Hint { get; }
        
        /// <summary>
        ///     Applies this instance.
        /// </summary>
        /// <returns></returns>
        Task Update();
    }
}
