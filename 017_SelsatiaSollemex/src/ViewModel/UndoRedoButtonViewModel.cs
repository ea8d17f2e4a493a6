/*
 * Drives the undo and redo buttons for the open project. LoadAndRegister reads the project's
 * undo-redo models into a synced view model collection, and Update picks the undoable entry with
 * the highest SequenceNumber as UndoViewModel and the non-undoable entry with the lowest as
 * RedoViewModel. Weak listeners on the collection and on the Undoable property of both picked
 * entries rerun Update on any change, and an OpenedProjectEvent swaps in the new project's
 * collection. The WPF Undo and Redo application commands are bound to Undo and Redo, which execute
 * the picked entry's own command.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Mvvm;

namespace Selsatia.Sollemex.ViewModel
{
    public class UndoRedoButtonViewModel : BindableBase, IUndoRedoButtonViewModel, IWeakEventListener
    {
        #region static readonly fields

        /// <summary>
        /// The application wide logger.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(UndoRedoButtonViewModel));

        #endregion

        #region readonly fields
        private readonly ICurrentProjectProvider projectProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly Func<IUndoRedoModel, IUndoRedoViewModel> undoRedoViewModelCreator;
        /// <summary>
        /// Null until a project is open at construction or an OpenedProjectEvent arrives; replaced,
        /// not cleared, on each project open.
        /// </summary>
        private ObservableCollection<IUndoRedoViewModel> undoRedoItemsViewModelCollection;
        private IUndoRedoViewModel viewModelRedo;
        private IUndoRedoViewModel viewModelUndo;
        private IShellService shellService;

        #endregion

        public UndoRedoButtonViewModel(IRepositoryFactory repositoryFactory, ICurrentProjectProvider projectProvider, IApplicationCommandService commandService, Func<IUndoRedoModel, IUndoRedoViewModel> undoRedoViewModelCreator, IEventAggregator eventAggregator, IShellService shellService)
        {
            this.shellService = shellService;
            this.repositoryFactory = repositoryFactory;
            this.undoRedoViewModelCreator = undoRedoViewModelCreator;

            this.projectProvider = projectProvider;
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(OnProjectOpened);

            LoadAndRegister();

            //command bindings
            commandService.AddApplicationCommandBinding(ApplicationCommands.Undo, Undo, CanUndo);
            // CanUndo and CanRedo serve as the enable checks of these bindings.
            commandService.AddApplicationCommandBinding(ApplicationCommands.Redo, Redo, CanRedo);
        }

        public IUndoRedoViewModel RedoViewModel
        {
            get
            {
                return viewModelRedo;
            }
            set
            {
                // Also raises a change for TooltipRedo, because the tooltip text is derived from
                // this entry.
                viewModelRedo = value;
                RaisePropertyChanged(() => RedoViewModel);
                RaisePropertyChanged<string>(() => TooltipRedo);
            }
        }

        public string TooltipRedo
        {
            get
            {
                // Empty when no entry is picked or it has no Information; otherwise the entry's
                // message fills the resource format string.
                if (viewModelRedo != null && viewModelRedo.Information != null)
                {
                    return string.Format(Resources.Resources.TooltipRedoButtonFormat, viewModelRedo.Information.Message);
                }
                return string.Empty;
            }
        }

        public string TooltipUndo
        {
            get
            {
                if (viewModelUndo != null && viewModelUndo.Information != null)
                {
                    return string.Format(Resources.Resources.TooltipUndoButtonFormat, viewModelUndo.Information.Message);
                }
                return string.Empty;
            }
        }

        public IUndoRedoViewModel UndoViewModel
        {
            get
            {
                return viewModelUndo;
            }
            set
            {
                viewModelUndo = value;
                this.RaisePropertyChanged(() => this.UndoViewModel);
                RaisePropertyChanged<string>(() => TooltipUndo);
            }
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Every collection change or Undoable change on a picked entry arrives here; returning
            // true tells the weak event manager the event was handled.
            Update();
            return true;
        }

        public void Redo()
        {
            // Same pick as Update: descending order followed by LastOrDefault yields the lowest
            // SequenceNumber among non-undoable entries. With entries 1 to 3 undoable and 4 and 5
            // not, redo runs 4 and undo runs 3.
            var operation = undoRedoItemsViewModelCollection.Where(i => !i.Undoable).OrderByDescending(i => i.SequenceNumber).LastOrDefault();
            if (operation != null)
            {
                operation.UndoRedoCommand.Execute(null);
                Log.InfoFormat("Redo executed [info:{0}]", operation.Information.Message);
            }
        }

        public void Undo()
        {
            var operation = undoRedoItemsViewModelCollection.Where(i => i.Undoable).OrderByDescending(i => i.SequenceNumber).FirstOrDefault();
            if (operation != null)
            {
                operation.UndoRedoCommand.Execute(null);
                Log.InfoFormat("Undo executed [info:{0}]", operation.Information.Message);
            }
        }

        internal bool CanRedo()
        {
            // A null RedoViewModel means no non-undoable entry exists, which disables redo even
            // with an open project.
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
                    var list = repository.GetChildCollection<IUndoRedoModel>(this.projectProvider.GetCurrentOpenedProject(), SchemaCqNames.Model.Undoredo);
                    undoRedoItemsViewModelCollection = new ObservableSyncedViewModelCollection<IUndoRedoModel, IUndoRedoViewModel>(list, this.undoRedoViewModelCreator);
                    CollectionChangedEventManager.AddListener(undoRedoItemsViewModelCollection, this);
                    Update();
                }
            }
        }

        private void OnProjectOpened(OpenProjectEventArgs obj)
        {
            // The old collection's listener is removed before LoadAndRegister replaces the field;
            // otherwise changes in the previous project's collection would keep calling Update.
            CollectionChangedEventManager.RemoveListener(undoRedoItemsViewModelCollection, this);
            RemoveModelListeners();
            LoadAndRegister();
        }

        private void RemoveModelListeners()
        {
            PropertyChangedEventManager.RemoveListener(UndoViewModel, this, "Undoable");
            PropertyChangedEventManager.RemoveListener(RedoViewModel, this, "Undoable");
        }

        private void Update()
        {
            // Drops the listeners on the previous picks first, so only the newly picked entries
            // can trigger Update.
            RemoveModelListeners();
            UndoViewModel = undoRedoItemsViewModelCollection.Where(i => i.Undoable).OrderByDescending(i => i.SequenceNumber).FirstOrDefault();
            RedoViewModel = undoRedoItemsViewModelCollection.Where(i => !i.Undoable).OrderByDescending(i => i.SequenceNumber).LastOrDefault();

            if (UndoViewModel != null)
            {
                PropertyChangedEventManager.AddListener(UndoViewModel, this, "Undoable");
            }

            if (RedoViewModel != null)
            {
                PropertyChangedEventManager.AddListener(RedoViewModel, this, "Undoable");
            }

            // Makes WPF requery CanUndo and CanRedo, so the button enable states follow the new
            // picks.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
