/*
 * View model for a configurable commissioning operation. It adds commands to abort configuration,
 * unlock the device and open the detach dialog, texts for the process state and the time estimate,
 * and an awaitable TriggerConfiguration. The plain commissioning view model is exposed separately.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    public interface IConfigurableCommissioningItemViewModel : ICommissioningItemViewModel<IConfigurableCommissioningOperation>
    {
        ICommissioningItemViewModel CommissioningViewModel { get; }

        ICommand AbortConfigurationCommand { get; }
        bool EnableAbortingButton { get; }
        ICommand UnlockDeviceCommand { get; }
        string ConfigurationProcessState { get; }
        string ConfigurationTimeEstimate { get; }
        bool ShowConfigurationTimeEstimate { get; }

        ICommand OpenDetachDialogCommand { get; }

        Task TriggerConfiguration();
    }
}
