/*
 * Controls opening the undo history. A command, also bound to Ctrl+Shift+Z, asks the view
 * controller to show the history and records in IsOpenUndoHistory that it is open. The command
 * runs only while a project is open, the history is not open yet and the shell allows undo and
 * redo. Changes of the shell flag re-raise CanExecuteChanged.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;

namespace Selsatia.Sollemex.Core.Ui.UndoRedo
{
    public class UndoRedoRegionViewModel : NotifyBindableBase, IUndoRedoRegionViewModel
    {
        private readonly IViewController viewController;
        private readonly ICurrentProjectProvider currentProjectProvider;

        public UndoRedoRegionViewModel(IViewController viewController, ICurrentProjectProvider currentProjectProvider, IShellService shellService, IApplicationCommandService commandService)
        {
            this.viewController = viewController;
            this.currentProjectProvider = currentProjectProvider;
            ShellService = shellService;
            ShowUndoHistoryCommand = new RelayCommand(param => ShowUndoHistoryInRegion(), param => CanShowUndoHistory(), false);
            // The key gesture runs the same command, so the same can-execute rules apply to it.
            commandService.Add(new KeyBinding(ShowUndoHistoryCommand, Key.Z, ModifierKeys.Control | ModifierKeys.Shift));
            PropertyObserverFactory.CreateStatic(ShellService,
                () => ShellService.IsUndoRedoEnabled,
                e => ShowUndoHistoryCommand.RaiseCanExecuteChanged(), false).Register(this);
        }

        public RelayCommand ShowUndoHistoryCommand { get; }

        public bool IsOpenUndoHistory
        {
            get => Get<bool>(nameof(IsOpenUndoHistory));
            set => Set(value, nameof(IsOpenUndoHistory));
        }

        public IShellService ShellService { get; }

        private bool CanShowUndoHistory()
        {
            // All three conditions must hold. Once IsOpenUndoHistory is true, the command stays
            // disabled until something sets it back to false.
            return currentProjectProvider.IsProjectOpen() && !IsOpenUndoHistory && ShellService.IsUndoRedoEnabled;
        }

        private void ShowUndoHistoryInRegion()
        {
            if (!ShellService.IsUndoRedoEnabled)
            {
                return;
            }

            // The view is shown only when going from closed to open. The flag is toggled either
            // way.
            if (!IsOpenUndoHistory)
            {
                viewController.ShowUndoHistory();
            }

            IsOpenUndoHistory = !IsOpenUndoHistory;
        }
    }
}
