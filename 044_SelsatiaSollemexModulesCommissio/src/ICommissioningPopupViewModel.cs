using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Selsatia.Sollemex.Modules.Commissioning.Contracts
{
  /// <summary>
  /// Dialog that lists devices, starts the transfer and can abort it.
  /// </summary>
  public interface ICommissioningPopupViewModel : IViewModelBase
  {
    /// <summary>
    /// States if the commissioning progress dialog is open. 
    /// Do not call directly, otherwise the command states are not updated correctly.
    /// </summary>
    bool IsCommissioningWindowOpen { get; set; }

    Selsatia.Sollemex.Core.Contracts.IViewModelCollection<ICommissioningItemViewModel> CommissiongList { get; }
    bool IsDownloading { get; }
    ICommand StartCommissioningCommand { get; }
    ICommand AbortCommissioningCommand { get; }
    bool CopyProjectToDevice { get; set; }

    /// <summary>
    /// Asynchronous so running transfers can be stopped before the dialog state changes.
    /// </summary>
    Task AbortCommissioningAsync();
    Task StartCommissioningAsync();

    ICommissioningItemViewModel SelectedCommissioningItem { get; set; }
    ICommand DeleteCommand { get; }
  }
}
