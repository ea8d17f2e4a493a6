/*
 * Contract for the import result dialog, whose result is a string: header text and icon style, the
 * list of result entries, and commands that save the report to a file or close the dialog.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    public interface ITerminalProjectImportResultViewModel : IDialogViewModel<string>
    {
        ICommand SaveToFile { get; }
        ICommand CloseDialog { get; }
        string HeaderText { get; }
        string HeaderIconStyle { get; set; }
        IEnumerable<ITerminalImportResultEntryViewModel> ResultEntries { get; }
    }
}
