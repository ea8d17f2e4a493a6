namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using System.Collections.Generic;
    using System.Windows.Input;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    
    /// <summary>
    /// Displays the project creation result and is capable to save it to disk.
    /// </summary>
    public interface IProjectCreationResultViewModel : IDialogViewModel<string>
    {
        /// <summary>
        /// Gets the Failed entries
        /// </summary>
        IEnumerable<IUnknownEntryViewModel> FailedEntries { get; }

        /// <summary>
        /// Gets the list of warnings and informations.
        /// </summary>
        IEnumerable<string> InformationEntries { get; }

        /// <summary>
        /// Gets the command to save the result to a file
        /// </summary>
        ICommand SaveToFile { get ; }

        /// <summary>
        /// Gets the command to close the dialog
        /// </summary>
        ICommand CloseDialog { get; }
    }
}
