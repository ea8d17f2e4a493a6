/*
 * Backs the undo/redo toolbar region. IsEnabled mirrors the shell service's IsUndoRedoEnabled and
 * re-raises when it changes. The history command opens the undo history view and sets
 * IsOpenUndoHistory. Once that flag is set, the command stays disabled until the flag is set back
 * to false through its public setter.
 */
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.ViewModel;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;

namespace Selsatia.Sollemex.ViewModel
{
    public class UndoRedoRegionViewModel : NotificationObject, IUndoRedoRegionViewModel
    {
        private readonly IViewController viewController;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IShellService shellService;
        private bool isOpenUndoHistory;

        public UndoRedoRegionViewModel(IViewController viewController, ICurrentProjectProvider currentProjectProvider, IShellService shellService)
        {
            this.viewController = viewController;
            this.currentProjectProvider = currentProjectProvider;
            this.shellService = shellService;

            // The first delegate is the change handler and the second names the watched shell
            // property. Bindings to IsEnabled refresh whenever the shell flag changes.
            this.shellService.AddPropertyChangeHandler(
                (s, e) => RaisePropertyChanged(() => IsEnabled),
                () => this.shellService.IsUndoRedoEnabled);
        }

        public RelayCommand ShowUndoHistoryCommand
        {
            get
            {
                // A new command is built on each get. CanExecute requires an open project, no
                // history already open, and undo/redo enabled.
                return new RelayCommand(param => ShowUndoHistoryInRegion(), param => CanShowUndoHistory());
            }
        }

        public bool IsOpenUndoHistory
        {
            get
            {
                return isOpenUndoHistory;
            }

            set
            {
                // Raises a change notification on every set, even when the value is unchanged.
                isOpenUndoHistory = value;
                RaisePropertyChanged(() => IsOpenUndoHistory);
            }
        }

        public bool IsEnabled
        {
            get
            {
                return shellService.IsUndoRedoEnabled;
            }
        }

        private bool CanShowUndoHistory()
        {
            return currentProjectProvider.IsProjectOpen() && !isOpenUndoHistory && IsEnabled;
        }

        private void ShowUndoHistoryInRegion()
        {
            // When disabled, the method returns without showing anything or changing the flag.
            if (!IsEnabled)
            {
                return;
            }

            if (!IsOpenUndoHistory)
            {
                viewController.ShowUndoHistory();
            }

            // When the flag was already true, nothing is shown and the flag is only cleared, so a
            // direct call toggles the state off.
            IsOpenUndoHistory = !IsOpenUndoHistory;
        }
    }
}
