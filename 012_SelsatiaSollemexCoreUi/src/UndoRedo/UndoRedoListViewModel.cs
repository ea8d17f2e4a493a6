/*
 * Backs the undo history list. It builds view models for the current project's undo stack, leaving
 * out entries whose Key starts with ChangeLogInvisibleCommissioning. They are shown through a view
 * grouped by change-log timestamp and sorted by descending SequenceNumber. Choosing an entry runs
 * UndoRedoListCommand, which undoes or redoes every entry between the current state and the chosen
 * one. Hovering marks that same range through MouseOverFlag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.UndoRedo
{
    public class UndoRedoListViewModel : IUndoRedoListViewModel
    {

        #region const, readonly

        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion const, readonly

        public UndoRedoListViewModel(IRepositoryFactory repositoryFactory, ICurrentProjectProvider projectProvider,
            Func<IUndoRedoModel, IUndoRedoViewModel> undoRedoViewModelCreator)
        {
            IObservableCollection<IUndoRedoModel> undoRedoModelsCollection;
            using (var repository = repositoryFactory.CreateRepository())
            {
                // StartsWith hides every key that carries this prefix, not only an exact match.
                undoRedoModelsCollection = FilteredCollectionFactory.CreateStatic<IUndoRedoModel>(repository.GetChildCollection<IUndoRedoModel>(projectProvider.GetCurrentOpenedProject(), QualifiedName.UndoStack), undoRedoModel => undoRedoModel == null || undoRedoModel.Key?.StartsWith("ChangeLogInvisibleCommissioning") != true);
            }

            UndoList = SyncedViewModelCollection<IUndoRedoModel, IUndoRedoViewModel>.Create(undoRedoModelsCollection, undoRedoViewModelCreator, (undoRedoViewModel, undoRedoModel) => undoRedoModel.Id.Equals(undoRedoViewModel.Model.Id));

            // The cast throws if the default view is not a ListCollectionView. The grouping and
            // sorting below act on this shared default view.
            UndoRedoItemListCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(UndoList);

            UndoRedoListCommand = new RelayCommand(param =>
            {
                ExecuteOperation((IUndoRedoViewModel)param);
            }, false);
            SetGrouping();
        }

        public IObservableCollection<IUndoRedoViewModel> UndoList { get; }
        public ListCollectionView UndoRedoItemListCollectionView { get; }
        public RelayCommand UndoRedoListCommand { get; }

        public void DeleteMouseOverFlags()
        {
            // ToList takes a copy of the items, and the flags are then cleared on that copy.
            UndoList.ToList().ForEach(u => u.MouseOverFlag = false);
        }

        public void SetMouseOverFlags(IUndoRedoViewModel undoRedoViewModel)
        {
            // Walks the sorted, grouped view, so only the entries present in the view are updated.
            foreach (var undoRedoModelOver in UndoRedoItemListCollectionView)
            {
                var undoRedoModel = (IUndoRedoViewModel)undoRedoModelOver;

                // Example: with undoable entries 1 to 5, hovering entry 3 flags 3, 4 and 5, which
                // are the entries an undo to 3 reverts. Hovering an undone entry flags it and the
                // undone entries with lower numbers.
                if (undoRedoViewModel.Undoable)
                {
                    if (undoRedoModel.SequenceNumber >= undoRedoViewModel.SequenceNumber && undoRedoModel.Undoable == undoRedoViewModel.Undoable)
                    {
                        undoRedoModel.MouseOverFlag = true;
                    }
                    else
                    {
                        undoRedoModel.MouseOverFlag = false;
                    }
                }
                else
                {
                    if (undoRedoModel.SequenceNumber <= undoRedoViewModel.SequenceNumber && undoRedoModel.Undoable == undoRedoViewModel.Undoable)
                    {
                        undoRedoModel.MouseOverFlag = true;
                    }
                    else
                    {
                        undoRedoModel.MouseOverFlag = false;
                    }
                }
            }
        }

        private void ExecuteOperation(IUndoRedoViewModel undoRedoViewModel)
        {
            if (undoRedoViewModel.Undoable)
            {
                // Runs newest first. Choosing entry 3 while 1 to 5 are undoable undoes 5, then 4,
                // then 3, which reverses the order in which they were applied.
                IList<IUndoRedoViewModel> undoRedoItems = UndoList.Where(u => u.Undoable).Where(u => u.SequenceNumber >= undoRedoViewModel.SequenceNumber).OrderByDescending(u => u.SequenceNumber).ToList();

                foreach (var undoItem in undoRedoItems)
                {
                    undoItem.UndoRedoCommand.Execute(null);
                }

                // Logs how many entries were undone, not which ones.
                Log.InfoFormat("Undo executed [items:{0}]", undoRedoItems.Count);
            }
            else
            {
                // This takes every undone entry up to the chosen one and redoes them oldest first,
                // in ascending sequence order.
                IList<IUndoRedoViewModel> redoRedoItems = UndoList.Where(u => !u.Undoable).Where(u => u.SequenceNumber <= undoRedoViewModel.SequenceNumber).OrderBy(u => u.SequenceNumber).ToList();

                foreach (var undoItem in redoRedoItems)
                {
                    undoItem.UndoRedoCommand.Execute(null);
                }

                Log.InfoFormat("Redo executed [items:{0}]", redoRedoItems.Count);
            }
        }

        private void SetGrouping()
        {
            // Both description lists are cleared before adding, so each call leaves exactly one
            // grouping and one sort.
            if (UndoRedoItemListCollectionView.SortDescriptions != null)
            {
                if (UndoRedoItemListCollectionView.GroupDescriptions != null)
                {
                    UndoRedoItemListCollectionView.GroupDescriptions.Clear();
                    // The group key is the property path Information.ChangeLogTimestamp on each
                    // view model.
                    UndoRedoItemListCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("Information.ChangeLogTimestamp"));
                }

                UndoRedoItemListCollectionView.SortDescriptions.Clear();
                // Newest entries come first, matching the range shown by SetMouseOverFlags.
                UndoRedoItemListCollectionView.SortDescriptions.Add(new SortDescription("SequenceNumber", ListSortDirection.Descending));
            }
        }
    }
}
