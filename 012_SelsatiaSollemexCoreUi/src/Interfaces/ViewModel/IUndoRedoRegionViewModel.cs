/*
 * A settable undo-history-open flag plus the RelayCommand that shows the history.
 */
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    public interface IUndoRedoRegionViewModel
    {
        bool IsOpenUndoHistory { get; set; }

        RelayCommand ShowUndoHistoryCommand { get; }
    }
}
