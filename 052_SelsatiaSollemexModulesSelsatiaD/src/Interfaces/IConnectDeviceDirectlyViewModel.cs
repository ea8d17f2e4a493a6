/*
 * Contract for a dialog view model whose result type is string, holding an editable IpAddress, an
 * IpIsValid flag, and settable return and cancel commands.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    public interface IConnectDeviceDirectlyViewModel : Universal.Interfaces.ViewModels.IDialogViewModel<string>
    {
        string IpAddress { get; set; }
        ICommand ReturnCommand { get; set; }
        bool IpIsValid { get; set; }
        ICommand CancelCommand { get; set; }
    }
}
