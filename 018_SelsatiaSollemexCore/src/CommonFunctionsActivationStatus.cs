/*
 * Holds shell-wide on/off flags for undo/redo, navigation commands and the assistant, stored
 * through NotifyBindableBase's Get and Set so bindings are notified of changes.
 */
namespace Selsatia.Sollemex.Core
{
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;
    using System;
    using System.Windows.Threading;
    using Contracts;

    public class CommonFunctionsActivationStatus : NotifyBindableBase, IShellService
    {
        /// <summary>
        /// Undo/redo and navigation start enabled; EnableAssistant is not assigned here.
        /// </summary>
        public CommonFunctionsActivationStatus()
        {
            IsUndoRedoEnabled = true;
            AreNavigationCommandsEnabled = true;
        }

        public bool IsUndoRedoEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // This second notification is sent on every assignment through Dispatch.Action at
                // Normal priority, even when the value repeats the current one.
                Dispatch.Action(() => RaisePropertyChanged(nameof(IsUndoRedoEnabled)), DispatcherPriority.Normal);           //Refresh, manually.
            }
        }

        public bool AreNavigationCommandsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool EnableAssistant
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
