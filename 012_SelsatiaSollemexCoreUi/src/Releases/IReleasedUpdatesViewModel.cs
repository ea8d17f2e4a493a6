/*
 * Update list view model: observable update items, commands to show updates, search for them and
 * open the action center, a read-only new-updates flag and a settable window-open flag.
 */
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Ui.Releases
{
    public interface IReleasedUpdatesViewModel
    {
        IObservableCollection<IReleasedUpdateItemViewModel> Updates { get; }

        RelayCommand ShowReleasedUpdatesCommand { get; }

        RelayCommand SearchForUpdatesCommand { get; }

        bool HasNewUpdates { get; }

        RelayCommand NavigateToActionCenterCommand { get; }

        bool IsUpdateWindowOpen { get; set; }
    }
}
