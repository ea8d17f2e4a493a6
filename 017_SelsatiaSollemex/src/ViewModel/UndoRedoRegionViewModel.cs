/*
 * Opens the undo history region and tracks its open state for binding. The constructor registers
 * Ctrl+Shift+Z with the application command service. ShowUndoHistoryCommand can run only while a
 * project is open, the history is closed and the shell reports undo/redo as enabled. Running it
 * asks the view controller to show the history and then flips IsOpenUndoHistory.
 */
using System.Windows.Input;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal;
using Microsoft.Practices.Prism.Mvvm;

namespace Selsatia.Sollemex.ViewModel
{
    public class UndoRedoRegionViewModel : BindableBase, IUndoRedoRegionViewModel
    {
        #region Fields

        private readonly IViewController viewController;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IShellService shellService;
        private readonly IApplicationCommandService commandService;
        #endregion

        public UndoRedoRegionViewModel(IViewController viewController,
            ICurrentProjectProvider currentProjectProvider, IShellService shellService,
            IApplicationCommandService commandService
           )
        {
            this.viewController = viewController;
            this.currentProjectProvider = currentProjectProvider;
            this.shellService = shellService;

            this.commandService = commandService;

            // The getter creates a new RelayCommand on every read. The key binding therefore keeps
            // its own instance, separate from any command a view binds to.
            this.commandService.Add(new KeyBinding(ShowUndoHistoryCommand, Key.Z, ModifierKeys.Control | ModifierKeys.Shift));
        }

        #region Implementation of IUndoRedoRegionViewModel

        public RelayCommand ShowUndoHistoryCommand
        {
            get
            {
                return new RelayCommand(param => this.ShowUndoHistoryInRegion(),
                    param =>this.CanShowUndoHistory(), false);
            }
        }

        public bool IsOpenUndoHistory
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public IShellService ShellService
        {
            get { return shellService; }
        }

        #endregion


        private bool CanShowUndoHistory()
        {
            // All three conditions must hold. Once the history is marked open, the command stays
            // disabled until something else sets IsOpenUndoHistory back to false.
            return currentProjectProvider.IsProjectOpen() && !IsOpenUndoHistory && ShellService.IsUndoRedoEnabled;
        }

        private void ShowUndoHistoryInRegion()
        {
            // This check is repeated here because the method can be reached without
            // CanShowUndoHistory having been evaluated.
            if (!ShellService.IsUndoRedoEnabled)
            {
                return;
            }
            // Only the closed-to-open transition calls ShowUndoHistory. When the history is
            // already open, the method only flips the flag back to false.
            if (!IsOpenUndoHistory)
            {
                viewController.ShowUndoHistory();
            }
            IsOpenUndoHistory = !IsOpenUndoHistory;
        }
    }
}
