/*
 * Bindable shell-wide switches for undo and redo, navigation commands and the assistant.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IShellService : INotifyPropertyChanged
    {
        bool IsUndoRedoEnabled { get; set; }

        bool AreNavigationCommandsEnabled { get; set; }

        bool EnableAssistant { get; set; }
    }
}
