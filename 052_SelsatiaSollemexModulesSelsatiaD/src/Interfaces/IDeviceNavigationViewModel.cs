using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using System.Windows.Input;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    /// <summary>
    ///     The view model for the device control navigation page.
    /// </summary>
    public interface IDeviceNavigationViewModel : IFinalNavigationStepViewModelBase
    {
        /// <summary>
        /// Command to open the logic pages; its availability is exposed separately by
        /// CanGoToLogicpages.
        /// </summary>
        ICommand GoToLogicpages { get; }

        /// <summary>
        /// Gets go to debug device page.
        /// </summary>
        ICommand GoToDebugDevicePage { get; }

        /// <summary>
        /// Opens the data point page of the navigated device.
        /// </summary>
        ICommand GoToDataPoints { get; }

        /// <summary>
        /// Lets the view enable or disable the logic page command.
        /// </summary>
        bool CanGoToLogicpages { get; }
    }
}
