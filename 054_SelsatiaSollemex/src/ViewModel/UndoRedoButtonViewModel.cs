/*
 * Backs the undo and redo buttons and the application-wide Undo and Redo commands for the open
 * project. It loads the project's undo/redo items from a repository into a view model collection
 * synced with the models. From these it tracks the newest undoable item as UndoViewModel and the
 * oldest redoable item as RedoViewModel. Changes to the collection, and to the Undoable flag of
 * those two items, both lead to Update, which recomputes them and asks WPF to requery command
 * availability. Opening another project drops the old listeners and reloads.
 */
namespace Selsatia.Sollemex.ViewModel
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using ConfigurationServiceClient.Contracts;

    using Core.Contracts;
    using Core.Contracts.UndoRedo;
    using Core.Ui.Interfaces.ViewModel;

    using Universal.Infrastructure;

    using log4net;

    using Universal.Logging;

    using Prism.Events;

    using Resources;

    using Universal.Types;

    using Universal.Collections;
    using Universal.Localization;
    using Universal.Mvvm;

    public class UndoRedoButtonViewModel : NotifyBindableBase, IUndoRedoButtonViewModel, IWeakEventListener
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UndoRedoButtonViewModel));

        private readonly ICurrentProjectProvider projectProvider;

        private readonly IRepositoryFactory repositoryFactory;

        private readonly Func<IUndoRedoModel, IUndoRedoViewModel> undoRedoViewModelCreator;

        private readonly IShellService shellService;

        /// <summary>
        /// Null until a project is open, either when the view model is built or when an
        /// OpenedProjectEvent arrives; LoadAndRegister rebuilds it on each project open.
        /// </summary>
        private IObservableCollection<IUndoRedoViewModel> undoRedoItemsViewModelCollection;

        private IUndoRedoViewModel viewModelRedo;

        private IUndoRedoViewModel viewModelUndo;

        public IUndoRedoViewModel RedoViewModel
        {
            get { return this.viewModelRedo; }

            set
            {
                this.viewModelRedo = value;
                this.OnPropertyChanged(() => this.RedoViewModel);
                this.OnPropertyChanged(() => this.TooltipRedo);
            }
        }

        public string TooltipRedo
        {
            get
            {
                // Returns an empty string when there is no redo item or it carries no Information,
                // so the button shows no tooltip text.
                return this.viewModelRedo?.Information != null
                           ? SafeString.Format(Resources.Resources.TooltipRedoButtonFormat, this.viewModelRedo.Information.Message)
                           : string.Empty;
            }
        }

        public string TooltipUndo
        {
            get
            {
                // Information is checked for null here as in TooltipRedo.
                return this.viewModelUndo?.Information != null
                           ? SafeString.Format(Resources.Resources.TooltipUndoButtonFormat, this.viewModelUndo.Information.Message)
                           : string.Empty;
            }
        }

        public IUndoRedoViewModel UndoViewModel
        {
            get { return this.viewModelUndo; }

            set
            {
                this.viewModelUndo = value; 
                this.OnPropertyChanged(() => this.UndoViewModel);
                this.OnPropertyChanged(() => this.TooltipUndo);
            }
        }

        public UndoRedoButtonViewModel(
            IRepositoryFactory repositoryFactory,
            ICurrentProjectProvider projectProvider,
            IApplicationCommandService commandService,
            Func<IUndoRedoModel, IUndoRedoViewModel> undoRedoViewModelCreator,
            IEventAggregator eventAggregator,
            IShellService shellService)
        {
            this.shellService = shellService;
            this.repositoryFactory = repositoryFactory;
            this.undoRedoViewModelCreator = undoRedoViewModelCreator;
            this.projectProvider = projectProvider;
            // Subscribed before the initial load so that a later project open rebuilds the
            // collection; the initial load covers a project that is already open.
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(this.OnProjectOpened);

            this.LoadAndRegister();

            // ApplicationCommands.Undo and Redo carry WPF's standard keyboard gestures, so these
            // bindings route them to this view model, gated by CanUndo and CanRedo.
            commandService.AddApplicationCommandBinding(ApplicationCommands.Undo, this.Undo, this.CanUndo);
            commandService.AddApplicationCommandBinding(ApplicationCommands.Redo, this.Redo, this.CanRedo);
        }

        /// <summary>
        /// Called by both CollectionChangedEventManager and PropertyChangedEventManager. Any
        /// change, whatever its kind, triggers a full recompute, and returning true marks the event
        /// as handled by this listener.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            this.Update();

            return true;
        }

        public void Redo()
        {
            // Selects the lowest sequence number among items that are not undoable, through
            // descending order followed by LastOrDefault. With redoable items 4 and 5, item 4 is
            // redone first, which is the same choice Update makes for RedoViewModel.
            IUndoRedoViewModel viewModel =
                this.undoRedoItemsViewModelCollection.Where(i => !i.Undoable).OrderByDescending(i => i.SequenceNumber).LastOrDefault();
            if (viewModel != null)
            {
                viewModel.UndoRedoCommand.Execute(null);
                Log.InfoFormat("Redo executed [info:{0}]", viewModel.Information?.Message);
            }
        }

        public void Undo()
        {
            // Selects the highest sequence number among undoable items: with undoable items 1, 2
            // and 3, item 3 is undone. Nothing happens when no item qualifies.
            IUndoRedoViewModel viewModel =
                this.undoRedoItemsViewModelCollection.Where(i => i.Undoable).OrderByDescending(i => i.SequenceNumber).FirstOrDefault();
            if (viewModel != null)
            {
                viewModel.UndoRedoCommand.Execute(null);
                Log.InfoFormat("Undo executed [info:{0}]", viewModel.Information?.Message);
            }
        }

        public override void Dispose()
        {
            (this.undoRedoItemsViewModelCollection as IDisposable)?.Dispose();

            base.Dispose();
        }

        internal bool CanRedo()
        {
            if (this.projectProvider.IsProjectOpen() && this.shellService.IsUndoRedoEnabled && this.RedoViewModel != null)
            {
                return true;
            }

            return false;
        }

        internal bool CanUndo()
        {
            if (this.projectProvider.IsProjectOpen() && this.shellService.IsUndoRedoEnabled && this.UndoViewModel != null)
            {
                return true;
            }

            return false;
        }

        private void LoadAndRegister()
        {
            if (this.projectProvider.IsProjectOpen())
            {
                using (IRepository repository = this.repositoryFactory.CreateRepository())
                {
                    IObservableCollection<IUndoRedoModel> undoRedoItems = repository.GetChildCollection<IUndoRedoModel>(
                        this.projectProvider.GetCurrentOpenedProject(),
                        ModelsQualifiedNames.UndoRedoItems);

                    // The comparer pairs a view model with its model by Id.
                    this.undoRedoItemsViewModelCollection = SyncedViewModelCollection<IUndoRedoModel, IUndoRedoViewModel>.Create(
                        undoRedoItems,
                        this.undoRedoViewModelCreator,
                        (undoRedoViewModel, undoRedoModel) => undoRedoModel.Id.Equals(undoRedoViewModel.Model.Id));

                    CollectionChangedEventManager.AddListener(this.undoRedoItemsViewModelCollection, this);
                    this.Update();
                }
            }
        }

        private void OnProjectOpened(OpenProjectEventArgs obj)
        {
            // Detaches from the previous project's collection and items before LoadAndRegister
            // replaces them, so their events no longer reach this listener.
            CollectionChangedEventManager.RemoveListener(this.undoRedoItemsViewModelCollection, this);
            this.RemoveModelListeners();
            this.LoadAndRegister();
        }
        
        private void RemoveModelListeners()
        {
            PropertyChangedEventManager.RemoveListener(this.UndoViewModel, this, "Undoable");
            PropertyChangedEventManager.RemoveListener(this.RedoViewModel, this, "Undoable");
        }

        private void Update()
        {
            // Listeners come off the old items before the selection changes, so each Update leaves
            // at most one listener on each of the two current items.
            this.RemoveModelListeners();
            this.UndoViewModel = this.undoRedoItemsViewModelCollection.Where(i => i.Undoable).OrderByDescending(i => i.SequenceNumber).FirstOrDefault();
            this.RedoViewModel = this.undoRedoItemsViewModelCollection.Where(i => !i.Undoable).OrderByDescending(i => i.SequenceNumber).LastOrDefault();

            if (this.UndoViewModel != null)
            {
                // Watching Undoable catches an item that is undone or redone without any
                // collection change, which moves the undo/redo boundary.
                PropertyChangedEventManager.AddListener(this.UndoViewModel, this, "Undoable");
            }

            if (this.RedoViewModel != null)
            {
                PropertyChangedEventManager.AddListener(this.RedoViewModel, this, "Undoable");
            }

            // Makes WPF re-evaluate CanUndo and CanRedo so that button and gesture availability
            // reflects the new items.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
