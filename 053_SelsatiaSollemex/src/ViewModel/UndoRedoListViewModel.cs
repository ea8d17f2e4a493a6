/*
 * Shows the undo/redo entries in a list. The shared default collection view is grouped by each
 * entry's change-log timestamp and sorted by sequence number, newest first. Hovering an entry
 * highlights the range a click would run, and clicking runs that whole range in order. Undo
 * entries run newest-first down to the chosen one, and redo entries run oldest-first up to it.
 */
using System.Windows.Data;
using System.ComponentModel;
using System;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal;
using log4net;

namespace Selsatia.Sollemex.ViewModel
{
    public class UndoRedoListViewModel : IUndoRedoListViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UndoRedoListViewModel));

        private readonly IDynamicViewModelCollection<IUndoRedoViewModel> undoList;

        public UndoRedoListViewModel(IDynamicViewModelCollection<IUndoRedoViewModel> undoList)
        {
            this.undoList = undoList;
            // GetDefaultView returns the same view for every caller of this collection, so the
            // grouping and sorting set here affect all bindings that use that default view. The
            // cast throws if the view is not a ListCollectionView.
            UndoRedoItemListCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(undoList);

            SetGrouping();
        }

        public ListCollectionView UndoRedoItemListCollectionView { get; private set; }

        public RelayCommand UndoRedoListCommand
        {
            get
            {
                // Each get builds a new RelayCommand. The command parameter must be an
                // IUndoRedoViewModel or the cast throws.
                return new RelayCommand(param => ExecuteOperation((IUndoRedoViewModel)param));
            }
        }

        /// <summary>
        /// Marks the entries a click on the given entry would run. For an undo entry, that is all
        /// undo entries at or above its sequence number; for a redo entry, all redo entries at or
        /// below it. Every other entry, including those of the other kind, is cleared. Example:
        /// hovering undo entry 5 among undo entries 3 to 7 flags 5, 6 and 7.
        /// </summary>
        public void SetMouseOverFlags(IUndoRedoViewModel undoRedoViewModel)
        {
            foreach (IUndoRedoViewModel model in UndoRedoItemListCollectionView)
            {
                if (undoRedoViewModel.Undoable)
                {
                    if (model.SequenceNumber >= undoRedoViewModel.SequenceNumber && model.Undoable == undoRedoViewModel.Undoable)
                    {
                        model.MouseOverFlag = true;
                    }
                    else
                    {
                        model.MouseOverFlag = false;
                    }
                }
                else
                {
                    if (model.SequenceNumber <= undoRedoViewModel.SequenceNumber && model.Undoable == undoRedoViewModel.Undoable)
                    {
                        model.MouseOverFlag = true;
                    }
                    else
                    {
                        model.MouseOverFlag = false;
                    }
                }
            }
        }

        public void DeleteMouseOverFlags()
        {
            // ToList snapshots the underlying list, so every entry is cleared even if it is
            // outside the collection view.
            undoList.ToList().ForEach(u => u.MouseOverFlag = false);
        }

        private void ExecuteOperation(IUndoRedoViewModel undoRedoViewModel)
        {
            if (undoRedoViewModel.Undoable)
            {
                // Example: choosing undo entry 5 among undo entries 3 to 7 runs 7, 6 and then 5.
                // ToList fixes the selection before anything runs, so changes made during
                // execution do not alter which entries run.
                var items = undoList.Where(u => u.Undoable).Where(u => u.SequenceNumber >= undoRedoViewModel.SequenceNumber).OrderByDescending(u => u.SequenceNumber).ToList();
                foreach (var item in items)
                {
                    // Each entry's own command checks whether the shell enables undo/redo and then
                    // runs the operation for its model.
                    item.UndoRedoCommand.Execute(null);
                }

                // The logged count is the number of entries selected, even if some commands
                // returned early.
                Log.InfoFormat("Undo executed [items:{0}]", items.Count);
            }
            else
            {
                // Redo takes the redoable entries up to the chosen one, oldest first.
                var items = undoList.Where(u => u.Undoable == false).Where(u => u.SequenceNumber <= undoRedoViewModel.SequenceNumber).OrderBy(u => u.SequenceNumber).ToList();
                // Same snapshot rule as the undo branch: the redo selection is fixed before the
                // first command runs.
                foreach (var item in items)
                {
                    item.UndoRedoCommand.Execute(null);
                }

                Log.InfoFormat("Redo executed [items:{0}]", items.Count);
            }
        }

        /// <summary>
        /// Both description lists are cleared first, so repeated calls do not stack groupings or
        /// sorts. The whole method is skipped when SortDescriptions is null, and only the grouping
        /// is skipped when GroupDescriptions is null.
        /// </summary>
        private void SetGrouping()
        {
            if (UndoRedoItemListCollectionView.SortDescriptions != null)
            {
                if (UndoRedoItemListCollectionView.GroupDescriptions != null)
                {
                    UndoRedoItemListCollectionView.GroupDescriptions.Clear();
                    // The nested path goes through each entry's lazily created Information view
                    // model.
                    UndoRedoItemListCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("Information.ChangeLogTimestamp"));
                }

                UndoRedoItemListCollectionView.SortDescriptions.Clear();
                UndoRedoItemListCollectionView.SortDescriptions.Add(new SortDescription("SequenceNumber", ListSortDirection.Descending));
            }
        }
    }
}
