/*
 * Declares the navigation surface of a device view model: an entity name, commands leading to
 * logic pages, the debug device page and data points, and a flag for the logic-pages route.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public interface IDeviceNavigationViewModel : IViewModel
    {
        string EntityName { get; }
        ICommand GoToLogicpages { get; }
        ICommand GoToDebugDevicePage { get; }
        ICommand GoToDataPoints { get; }
        bool CanGoToLogicpages { get; }
    }
}
