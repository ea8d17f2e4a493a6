/*
 * Contract for the commissioning list view: the item collection, a flag for running downloads, and
 * start and abort commands paired with the async methods they trigger.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.Modules.Commissioning.Models.Controller;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Modules.Commissioning.Interfaces
{
    public interface ICommissioningListViewModel : INotifyPropertyChanged
    {
        Selsatia.Sollemex.Core.Contracts.IViewModelCollection<Contracts.ICommissioningItemViewModel> CommissiongList { get; }
        bool IsDownloading { get; }
        ICommand StartCommissioningCommand { get; }
        ICommand AbortCommissioningCommand { get; }
        Task AbortCommissioningAsync();
        Task StartCommissioningAsync();
    }
}
