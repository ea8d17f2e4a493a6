/*
 * Controls opening the undo history view. ShowUndoHistoryCommand, also bound to Ctrl+Shift+Z, asks
 * the view controller to show the history and records it as open in IsOpenUndoHistory. The command
 * cannot execute while that flag is set, when no project is open, or when the shell has undo/redo
 * disabled.
 */
namespace Selsatia.Sollemex.ViewModel
{
    using System.Windows.Input;

    using Core.Contracts;
    using Core.Ui.Interfaces.ViewModel;

    using Universal;
    using Universal.Mvvm;

    public class UndoRedoRegionViewModel : NotifyBindableBase, IUndoRedoRegionViewModel
    {
        private readonly IViewController viewController;

        private readonly ICurrentProjectProvider currentProjectProvider;

        public UndoRedoRegionViewModel(
            IViewController viewController,
            ICurrentProjectProvider currentProjectProvider,
            IShellService shellService,
            IApplicationCommandService commandService)
        {
            this.viewController = viewController;
            this.currentProjectProvider = currentProjectProvider;

            this.ShellService = shellService;

            this.ShowUndoHistoryCommand = new RelayCommand(param => this.ShowUndoHistoryInRegion(), param => this.CanShowUndoHistory());

            commandService.Add(new KeyBinding(this.ShowUndoHistoryCommand, Key.Z, ModifierKeys.Control | ModifierKeys.Shift));
        }

        public RelayCommand ShowUndoHistoryCommand { get; }

        public bool IsOpenUndoHistory
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public IShellService ShellService { get; }

        /// <summary>
        /// Because the history must be closed, the command only opens it; IsOpenUndoHistory returns
        /// to false only through its setter.
        /// </summary>
        private bool CanShowUndoHistory() => this.currentProjectProvider.IsProjectOpen() && !this.IsOpenUndoHistory && this.ShellService.IsUndoRedoEnabled;

        private void ShowUndoHistoryInRegion()
        {
            if (!this.ShellService.IsUndoRedoEnabled)
            {
                return;
            }

            if (!this.IsOpenUndoHistory)
            {
                this.viewController.ShowUndoHistory();
            }

            // Reached with the history closed, this opens it and sets the flag; called while it is
            // open, it only clears the flag without touching the view.
            this.IsOpenUndoHistory = !this.IsOpenUndoHistory;
        }
    }
}
