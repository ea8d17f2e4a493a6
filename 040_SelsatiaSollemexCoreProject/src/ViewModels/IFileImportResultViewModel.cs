namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    using System.Collections.Generic;
    using System.Windows.Input;

    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    /// <summary>
    /// Describes a viewmodel of a project file import result dialog.
    /// </summary>
    public interface IFileImportResultViewModel : IDialogViewModel<string>
    {
        /// <summary>
        /// Gets the command used to save loging messages of non-transient log entries to a file.
        /// </summary>
        ICommand SaveToFile { get; }

        /// <summary>
        /// Gets the command used to close this dialog.
        /// </summary>
        ICommand CloseDialog { get; }

        /// <summary>
        /// Gets a text describing this dialog.
        /// </summary>
        string DialogHeaderText { get; }

        /// <summary>
        /// Gets a textual description of the result.
        /// </summary>
        string HeaderText { get; }

        /// <summary>
        /// Gets or sets the style name of the header icon.
        /// </summary>
        string HeaderIconStyle { get; set; }

        /// <summary>
        /// Gets the subordinate entries.
        /// </summary>
        IEnumerable<IFileImportResultEntryViewModel> ResultEntries { 
            // Exposed only as a get-only enumeration, so callers cannot replace or add entries
            // through this interface. Each entry has its own text and icon style name, separate
            // from the header icon style, which is the only settable style on this dialog.
            get; 
        }
    }
}
