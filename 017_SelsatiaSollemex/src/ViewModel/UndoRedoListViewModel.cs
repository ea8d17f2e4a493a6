/*
 * Presents the currently opened project's undo/redo history as view models and runs multi-step
 * undo or redo from a chosen entry. The constructor reads the project's UndoRedo child collection
 * through a short-lived repository. It wraps that collection so each model gets a view model from
 * the supplied factory. It then takes the default collection view, grouped by change timestamp and
 * sorted by descending sequence number. Hover marking and execution use the same range rule. An
 * undoable entry covers itself and every undoable entry with a higher sequence number. A redo
 * entry covers itself and every redo entry with a lower one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.ViewModel
{
    public class UndoRedoListViewModel : IUndoRedoListViewModel
    {
        #region Fields

        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(UndoRedoListViewModel));
        #endregion

        public UndoRedoListViewModel(IRepositoryFactory repositoryFactory,  ICurrentProjectProvider projectProvider,
            Func<IUndoRedoModel, IUndoRedoViewModel> undoRedoViewModelCreator)
        {
            ModelCollection<IUndoRedoModel> undoList;
            // The repository is disposed as soon as the collection is fetched, and the returned
            // collection is used after that scope ends.
            using (var repo = repositoryFactory.CreateRepository())
            {
                undoList = repo.GetChildCollection<IUndoRedoModel>(projectProvider.GetCurrentOpenedProject(),
                    CoreQualifiedNames.UndoRedo);
            }
            UndoList = new ObservableSyncedViewModelCollection<IUndoRedoModel, IUndoRedoViewModel>(undoList,
                undoRedoViewModelCreator);
            // The cast relies on WPF giving a ListCollectionView as the default view for an IList
            // source such as this ObservableCollection.
            UndoRedoItemListCollectionView = (ListCollectionView) CollectionViewSource.GetDefaultView(UndoList);
            SetGrouping();
        }

        #region Implementation of IUndoRedoListViewModel

        public ObservableCollection<IUndoRedoViewModel> UndoList { get; private set; }

        public ListCollectionView UndoRedoItemListCollectionView { get; private set; }

        public RelayCommand UndoRedoListCommand
        {
            get
            {
                // Each read of this property builds a new RelayCommand. The command parameter must
                // be the IUndoRedoViewModel of the clicked entry, or the cast throws.
                return new RelayCommand(param => ExecuteOperation((IUndoRedoViewModel) param), false);
            }
        }
 
        public void DeleteMouseOverFlags()
        {
            // ToList takes a snapshot, so the flags are cleared on a copied list rather than while
            // enumerating UndoList itself.
            UndoList.ToList().ForEach(u => u.MouseOverFlag = false);
        }

        public void SetMouseOverFlags(IUndoRedoViewModel undoRedoViewModel)
        {
            foreach (IUndoRedoViewModel vm in UndoRedoItemListCollectionView)
            {
                if (undoRedoViewModel.Undoable)
                {
                    // Example: hovering undoable entry 5 among undoable entries 3, 5 and 7 flags 5
                    // and 7, and clears 3 and every redo entry.
                    if (vm.SequenceNumber >= undoRedoViewModel.SequenceNumber && vm.Undoable == undoRedoViewModel.Undoable)
                    {
                        vm.MouseOverFlag = true;
                    }
                    else
                    {
                        vm.MouseOverFlag = false;
                    }
                }
                else
                {
                    // Example: hovering redo entry 4 among redo entries 2, 4 and 6 flags 2 and 4,
                    // and clears 6 and every undoable entry.
                    if (vm.SequenceNumber <= undoRedoViewModel.SequenceNumber && vm.Undoable == undoRedoViewModel.Undoable)
                    {
                        vm.MouseOverFlag = true;
                    }
                    else
                    {
                        vm.MouseOverFlag = false;
                    }
                }
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Uses the same range as SetMouseOverFlags but reads UndoList directly. Each selection is
        /// copied with ToList before any command runs, so the set of steps is fixed even if
        /// UndoList changes during execution.
        /// </summary>
        private void ExecuteOperation(IUndoRedoViewModel undoRedoViewModel)
        {
            IList<IUndoRedoViewModel> itemsToExecute;
            if (undoRedoViewModel.Undoable)
            {
                // Undo runs newest first. For undoable entries 3, 5 and 7 and a click on 5, the
                // commands of 7 and then 5 execute, and the log reports two items.
                itemsToExecute =
                    UndoList.Where(u => u.Undoable)
                        .Where(u => u.SequenceNumber >= undoRedoViewModel.SequenceNumber)
                        .OrderByDescending(u => u.SequenceNumber)
                        .ToList();
                foreach (IUndoRedoViewModel undoRedoViewModelElement in itemsToExecute)
                {
                    undoRedoViewModelElement.UndoRedoCommand.Execute(null);
                }

                Log.InfoFormat("Undo executed [items:{0}]", itemsToExecute.Count);
            }
            else
            {
                // Redo runs oldest first, in ascending sequence order; only steps up to the chosen
                // sequence number are included.
                itemsToExecute =
                    UndoList.Where(u => u.Undoable == false)
                        .Where(u => u.SequenceNumber <= undoRedoViewModel.SequenceNumber)
                        .OrderBy(u => u.SequenceNumber)
                        .ToList();
                foreach (IUndoRedoViewModel undoRedoViewModelElement in itemsToExecute)
                {
                    undoRedoViewModelElement.UndoRedoCommand.Execute(null);
                }

                Log.InfoFormat("Redo executed [items:{0}]", itemsToExecute.Count);
            }
        }

        /// <summary>
        /// Sorting is configured only when SortDescriptions is not null, and grouping additionally
        /// needs GroupDescriptions. Groups use the nested property path
        /// Information.ChangeLogTimestamp, and the sort puts the highest SequenceNumber first.
        /// </summary>
        private void SetGrouping()
        {
            if (UndoRedoItemListCollectionView.SortDescriptions != null)
            {
                if (UndoRedoItemListCollectionView.GroupDescriptions != null)
                {
                    // GetDefaultView returns a shared view for the same source. Clearing first
                    // therefore keeps exactly one group level and one sort key even if the view
                    // was already configured.
                    UndoRedoItemListCollectionView.GroupDescriptions.Clear();
                    UndoRedoItemListCollectionView.GroupDescriptions.Add(
                        new PropertyGroupDescription("Information.ChangeLogTimestamp"));
                }
                UndoRedoItemListCollectionView.SortDescriptions.Clear();
                UndoRedoItemListCollectionView.SortDescriptions.Add(new SortDescription("SequenceNumber",
                    ListSortDirection.Descending));
            }
        }

        #endregion
    }
}
