/*
 * Backs the undo history list. It builds a view model collection synced with the current project's
 * undo/redo items and exposes its default collection view, grouped by change-log timestamp and
 * sorted newest first. It also offers a command that undoes or redoes a whole range at once. The
 * hover flags mark the same range the command would act on, so the user sees which entries a click
 * will affect.
 */
namespace Selsatia.Sollemex.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;

    using ConfigurationServiceClient.Contracts;

    using Core.Contracts;
    using Core.Contracts.UndoRedo;
    using Core.Ui.Interfaces.ViewModel;

    using log4net;

    using Universal.Logging;

    using Universal;
    using Universal.Collections;
    using Universal.Localization;

    public class UndoRedoListViewModel : IUndoRedoListViewModel
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UndoRedoListViewModel));
        
        public UndoRedoListViewModel(
            IRepositoryFactory repositoryFactory,
            ICurrentProjectProvider projectProvider,
            Func<IUndoRedoModel, IUndoRedoViewModel> undoRedoViewModelCreator)
        {
            IObservableCollection<IUndoRedoModel> undoRedoCollectionModel;
            // The collection is fetched once, at construction, for the project open at that
            // moment.
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                undoRedoCollectionModel = repository.GetChildCollection<IUndoRedoModel>(
                    projectProvider.GetCurrentOpenedProject(),
                    ModelsQualifiedNames.UndoRedoItems);
            }

            this.UndoList = SyncedViewModelCollection<IUndoRedoModel, IUndoRedoViewModel>.Create(
                undoRedoCollectionModel,
                undoRedoViewModelCreator,
                (undoRedoViewModel, undoRedoModel) => undoRedoModel.Id.Equals(undoRedoViewModel.Model.Id));

            // Grouping and sorting are applied to this shared default view, so any control bound
            // to UndoList sees them.
            this.UndoRedoItemListCollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.UndoList);

            // The command parameter must be an IUndoRedoViewModel; it is the entry the user picked
            // as the end of the range.
            this.UndoRedoListCommand = new RelayCommand(param => this.ExecuteOperation((IUndoRedoViewModel)param));

            this.SetGrouping();
        }

        public IObservableCollection<IUndoRedoViewModel> UndoList { get; }

        public ListCollectionView UndoRedoItemListCollectionView { get; }

        public RelayCommand UndoRedoListCommand { get; }

        public void DeleteMouseOverFlags()
        {
           // Clears the flag on every item in UndoList, not only on those in the view.
           this.UndoList.ToList().ForEach(u => { u.MouseOverFlag = false; });
        }

        public void SetMouseOverFlags(IUndoRedoViewModel undoRedoViewModel)
        {
            // Example with undoable items 1 to 3 and redoable items 4 and 5: hovering undoable
            // item 2 flags items 2 and 3, and hovering redoable item 5 flags items 4 and 5. Items
            // on the other side of the boundary are always cleared.
            foreach (IUndoRedoViewModel item in this.UndoRedoItemListCollectionView)
            {
                if (undoRedoViewModel.Undoable)
                {
                    if (item.SequenceNumber >= undoRedoViewModel.SequenceNumber && item.Undoable == undoRedoViewModel.Undoable)
                    {
                        item.MouseOverFlag = true;
                    }
                    else
                    {
                        item.MouseOverFlag = false;
                    }
                }
                else
                {
                    if (item.SequenceNumber <= undoRedoViewModel.SequenceNumber && item.Undoable == undoRedoViewModel.Undoable)
                    {
                        item.MouseOverFlag = true;
                    }
                    else
                    {
                        item.MouseOverFlag = false;
                    } 
                }
            }
        }

        private void ExecuteOperation(IUndoRedoViewModel undoRedoViewModel)
        {
            if (undoRedoViewModel.Undoable)
            {
                // Undoes from the newest undoable item down to the chosen one: with undoable items
                // 1 to 5 and item 3 chosen, commands run for 5, 4, then 3. The list is
                // materialized so that the set and its count are fixed before any command runs.
                IList<IUndoRedoViewModel> undoRedoItems = this.UndoList.Where(u => u.Undoable)
                    .Where(u => u.SequenceNumber >= undoRedoViewModel.SequenceNumber)
                    .OrderByDescending(u => u.SequenceNumber)
                    .ToList();

                foreach (IUndoRedoViewModel item in undoRedoItems)
                {
                    item.UndoRedoCommand.Execute(null);
                }

                Log.InfoFormat("Undo executed [items:{0}]", undoRedoItems.Count);
            }
            else
            {
                // Redo runs oldest first, in ascending sequence order.
                IList<IUndoRedoViewModel> undoRedoItems = this.UndoList.Where(u => !u.Undoable).Where(u => u.SequenceNumber <= undoRedoViewModel.SequenceNumber).OrderBy(u => u.SequenceNumber).ToList();
                // With redoable items 4 to 6 and item 5 chosen, commands run for 4, then 5.
                foreach (IUndoRedoViewModel item in undoRedoItems)
                {
                    item.UndoRedoCommand.Execute(null);
                }

                Log.InfoFormat("Redo executed [items:{0}]", undoRedoItems.Count);
            }
        }

        private void SetGrouping()
        {
            // Existing group and sort descriptions are cleared first so that repeated calls don't
            // stack them; grouping is set only inside the SortDescriptions check.
            if (this.UndoRedoItemListCollectionView.SortDescriptions != null)
            {
                if (this.UndoRedoItemListCollectionView.GroupDescriptions != null)
                {
                    this.UndoRedoItemListCollectionView.GroupDescriptions.Clear();
                    this.UndoRedoItemListCollectionView.GroupDescriptions.Add(
                        new PropertyGroupDescription("Information.ChangeLogTimestamp"));
                }

                this.UndoRedoItemListCollectionView.SortDescriptions.Clear();
                this.UndoRedoItemListCollectionView.SortDescriptions.Add(
                    new SortDescription("SequenceNumber", ListSortDirection.Descending));
            }
        }
    }
}
