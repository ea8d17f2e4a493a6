/*
 * View model contract for the I/O configuration list: its item view models and the currently
 * selected one.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    public interface IIoConfigListViewModel
    {
        IViewModelCollection<IIoConfigListItemViewModel> Items { get; }

        IIoConfigListItemViewModel SelectedIoDevice { get; set; }
    }
}
