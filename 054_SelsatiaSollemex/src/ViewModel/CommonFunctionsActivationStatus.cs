/*
 * Holds two shell-wide flags, with change notification, for whether undo/redo and navigation
 * commands are currently enabled.
 */
using System.Linq.Expressions;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.ViewModel
{
    public class CommonFunctionsActivationStatus : NotifyBindableBase, IShellService
    {
        /// <summary>
        /// Both flags start as true, so the commands are enabled until someone sets a flag to
        /// false.
        /// </summary>
        private bool isUndoRedoEnabled = true;
        private bool areNavigationCommandsEnabled = true;

        public bool IsUndoRedoEnabled
        {
            get => isUndoRedoEnabled;
            set
            {
                // Returning early when the value is unchanged means that setting the current value
                // again raises no PropertyChanged event.
                if (value.Equals(isUndoRedoEnabled)) return;
                isUndoRedoEnabled = value;
                OnPropertyChanged(() => IsUndoRedoEnabled);
            }
        }

        public bool AreNavigationCommandsEnabled
        {
            get => areNavigationCommandsEnabled;
            set
            {
                if (value.Equals(areNavigationCommandsEnabled)) return;
                areNavigationCommandsEnabled = value;
                OnPropertyChanged(() => AreNavigationCommandsEnabled);
            }
        }
    }
}
