/*
 * Drives the toolbar undo and redo buttons for the current project. It loads the project's undo
 * stack as a filtered model collection and mirrors it into view models. From those it picks the
 * next item to undo and the next item to redo, and it binds the application Undo and Redo commands
 * to run them. Collection changes and changes to the Undoable flag of the two picked items arrive
 * as weak events and rerun Update, which recomputes the picks and asks WPF to requery command
 * state. Opening another project removes the old listeners and reloads.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Localization;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Ui.UndoRedo
{
    public class UndoRedoButtonViewModel : NotifyBindableBase, IUndoRedoButtonViewModel, IWeakEventListener
    {
        #region const, readonly

        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ICurrentProjectProvider projectProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly Func<IUndoRedoModel, IUndoRedoViewModel> undoRedoViewModelCreator;
        private readonly IShellService shellService;

        #endregion const, readonly

        #region fields

        /// <summary>
        /// View models that mirror the filtered undo stack. It stays null until LoadAndRegister
        /// runs while a project is open.
        /// </summary>
        private IObservableCollection<IUndoRedoViewModel> undoRedoItemsViewModelCollection;
        /// <summary>
        /// Next item to redo, or null when nothing is undone. It is set through RedoViewModel so
        /// that the tooltip is raised as well.
        /// </summary>
        private IUndoRedoViewModel viewModelRedo;
        private IUndoRedoViewModel viewModelUndo;

        #endregion fields

        #region constructors

        public UndoRedoButtonViewModel(IRepositoryFactory repositoryFactory, ICurrentProjectProvider projectProvider, IApplicationCommandService commandService, Func<IUndoRedoModel, IUndoRedoViewModel> undoRedoViewModelCreator, IEventAggregator eventAggregator, IShellService shellService)
        {
            this.shellService = shellService;
            this.repositoryFactory = repositoryFactory;
            this.undoRedoViewModelCreator = undoRedoViewModelCreator;

            this.projectProvider = projectProvider;
            // Subscribing here means that every later project opening rebuilds the collection
            // through OnProjectOpened.
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(OnProjectOpened);
            LoadAndRegister();

            // Routes the standard Undo and Redo commands to this class. WPF evaluates CanUndo and
            // CanRedo each time it requeries.
            commandService.AddApplicationCommandBinding(ApplicationCommands.Undo, Undo, CanUndo);
            commandService.AddApplicationCommandBinding(ApplicationCommands.Redo, Redo, CanRedo);
            // IsUndoRedoEnabled is part of both can-execute checks, so a change of it forces a
            // requery.
            PropertyObserverFactory.CreateStatic(this.shellService,
                () => this.shellService.IsUndoRedoEnabled,
                e => CommandManager.InvalidateRequerySuggested(), false).Register(this);
        }

        #endregion constructors

        #region properties

        public IUndoRedoViewModel RedoViewModel
        {
            get => viewModelRedo;

            set
            {
                viewModelRedo = value;
                RaisePropertyChanged("RedoViewModel");
                // TooltipRedo is derived from the redo item, so it must be re-raised whenever that
                // item changes.
                this.RaisePropertyChanged(() => TooltipRedo, RaisePropertyChanged);
            }
        }

        public string TooltipRedo
        {
            get
            {
                // The tooltip is empty when there is nothing to redo or when the item carries no
                // Information.
                if (viewModelRedo?.Information != null)
                {
                    return SafeString.Format(Resources.Resources.TooltipRedoButtonFormat, viewModelRedo.Information.Message);
                }

                return string.Empty;
            }
        }

        public string TooltipUndo
        {
            get
            {
                // Information is checked for null here as in TooltipRedo.
                if (viewModelUndo?.Information != null)
                {
                    return SafeString.Format(Resources.Resources.TooltipUndoButtonFormat, viewModelUndo.Information.Message);
                }

                return string.Empty;
            }
        }

        public IUndoRedoViewModel UndoViewModel
        {
            get => viewModelUndo;

            set
            {
                viewModelUndo = value;
                RaisePropertyChanged("UndoViewModel");
                this.RaisePropertyChanged(() => TooltipUndo, RaisePropertyChanged);
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Both weak subscriptions end here: changes to the collection and changes to Undoable on
        /// the picked items. Either can move the picks, so both just rerun Update. Returning true
        /// reports the event as handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            Update();
            return true;
        }

        public void Redo()
        {
            // This is the same pick as in Update: the undone item with the lowest SequenceNumber.
            // With items 1 to 3 undoable and 4 to 5 undone, it redoes item 4.
            var undoRedoViewModel = undoRedoItemsViewModelCollection.Where(i => !i.Undoable)
                .OrderByDescending(i => i.SequenceNumber)
                .LastOrDefault();

            if (undoRedoViewModel != null)
            {
                undoRedoViewModel.UndoRedoCommand.Execute(null);
                Log.InfoFormat("Redo executed [info:{0}]", undoRedoViewModel.Information?.Message);
            }
        }

        public void Undo()
        {
            // Picks the undoable item with the highest SequenceNumber. With items 1 to 3 undoable,
            // it undoes item 3.
            var undoRedoViewModel = undoRedoItemsViewModelCollection.Where(i => i.Undoable)
                .OrderByDescending(i => i.SequenceNumber).FirstOrDefault();

            if (undoRedoViewModel != null)
            {
                undoRedoViewModel.UndoRedoCommand.Execute(null);
                Log.InfoFormat("Undo executed [info:{0}]", undoRedoViewModel.Information?.Message);
            }
        }

        public override void Dispose()
        {
            (undoRedoItemsViewModelCollection as IDisposable)?.Dispose();
            base.Dispose();
        }

        internal bool CanRedo()
        {
            // All three conditions must hold. RedoViewModel is null when Update found no undone
            // item.
            if (projectProvider.IsProjectOpen() && shellService.IsUndoRedoEnabled && RedoViewModel != null)
            {
                return true;
            }

            return false;
        }

        internal bool CanUndo()
        {
            if (projectProvider.IsProjectOpen() && shellService.IsUndoRedoEnabled && UndoViewModel != null)
            {
                return true;
            }

            return false;
        }

        private void LoadAndRegister()
        {
            // Without an open project nothing is loaded, and the previous collection and picks
            // stay as they are.
            if (projectProvider.IsProjectOpen())
            {
                using (var repository = repositoryFactory.CreateRepository())
                {
                    // Models whose Key equals ChangeLogInvisibleCommissioning exactly are left
                    // out. Null models and models without a Key pass the filter.
                    var undoRedoModelsCollection = FilteredCollectionFactory.CreateStatic<IUndoRedoModel>(repository.GetChildCollection<IUndoRedoModel>(projectProvider.GetCurrentOpenedProject(), QualifiedName.UndoStack), undoRedoModel => undoRedoModel == null || undoRedoModel.Key?.Equals("ChangeLogInvisibleCommissioning") != true);

                    // The comparer pairs each view model with its model by Id.
                    undoRedoItemsViewModelCollection = SyncedViewModelCollection<IUndoRedoModel, IUndoRedoViewModel>.Create(
                        undoRedoModelsCollection,
                        undoRedoViewModelCreator,
                        (undoRedoViewModel, undoRedoModel) => undoRedoModel.Id.Equals(undoRedoViewModel.Model.Id));
                    // A weak listener does not keep this object alive through the collection. Each
                    // change reaches ReceiveWeakEvent and then Update.
                    CollectionChangedEventManager.AddListener(undoRedoItemsViewModelCollection, this);
                    Update();
                }
            }
        }

        private void OnProjectOpened(OpenProjectEventArgs obj)
        {
            // The old listeners are detached before LoadAndRegister replaces the collection, so
            // items from the previous project no longer trigger Update.
            CollectionChangedEventManager.RemoveListener(undoRedoItemsViewModelCollection, this);
            RemoveModelListeners();

            LoadAndRegister();
        }

        private void RemoveModelListeners()
        {
            // Only the Undoable property is watched. Both nameof expressions give the string
            // Undoable.
            PropertyChangedEventManager.RemoveListener(UndoViewModel, this, nameof(UndoViewModel.Undoable));
            PropertyChangedEventManager.RemoveListener(RedoViewModel, this, nameof(RedoViewModel.Undoable));
        }

        private void Update()
        {
            // The previous picks lose their listeners first, so an item is watched only while it
            // is picked.
            RemoveModelListeners();

            UndoViewModel = undoRedoItemsViewModelCollection.Where(i => i.Undoable)
                .OrderByDescending(i => i.SequenceNumber).FirstOrDefault();

            RedoViewModel = undoRedoItemsViewModelCollection.Where(i => !i.Undoable)
                .OrderByDescending(i => i.SequenceNumber)
                .LastOrDefault();

            // When a picked item's Undoable flag flips after an undo or redo, the picks shift.
            // That is why each picked item is watched.
            if (UndoViewModel != null)
            {
                PropertyChangedEventManager.AddListener(UndoViewModel, this, nameof(UndoViewModel.Undoable));
            }

            if (RedoViewModel != null)
            {
                PropertyChangedEventManager.AddListener(RedoViewModel, this, nameof(RedoViewModel.Undoable));
            }

            // A requery makes the bound buttons show the new CanUndo and CanRedo results.
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion methods
    }
}
