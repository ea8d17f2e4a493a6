/*
 * Describes a view model that exposes undo entries both as an observable collection and as a WPF
 * ListCollectionView, with a per-entry mouse-over call.
 */
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel
{
    public interface IUndoRedoListViewModel
    {
        ListCollectionView UndoRedoItemListCollectionView { get; }

        IObservableCollection<IUndoRedoViewModel> UndoList { get; }

        void SetMouseOverFlags(IUndoRedoViewModel undoRedoViewModel);
    }
}
