namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Prism.Interactivity.InteractionRequest;
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Media;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    /// <summary>
    /// View model for a project tile in the workbench. It offers renaming with a uniqueness check,
    /// export with or without passwords, duplication and closing. Background, version text and
    /// dates are display values derived from Model.
    /// </summary>
    public interface IProjectViewModel : IViewModel, INotifyPropertyChanged, IWorkbenchItemViewModelBase
    {
        string ProjectName { get; set; }
        ICommand ChangeBrushCommand { get; }
        InteractionRequest<Confirmation> ProjectConfirmationRequest { get; }
        DateTime LastUsedTime { get; }
        string VersionText { get; }
        IProjectModel Model { get; }
        DateTime CreationDate { get; }
        Brush CurrentProjectBackground { get; }
        string Loading { get; }
        string ProjectLogicalName { get; set; }
        ICommand RenameCommand { get; }
        /// <summary>
        /// Hint text shown when a duplicate name is detected.
        /// </summary>
        string ProjectDuplicatingHintText { get; set; }
        
        /// <summary>
        /// Clears the name validation state, for example after renaming is canceled.
        /// </summary>
        void ResetValidationErrors();
        /// <summary>
        /// True when no other project uses the given name.
        /// </summary>
        bool ProjectNameIsUnique(string value);

        /// <summary>
        /// Closes the project
        /// </summary>
        void CloseProject();

        /// <summary>
        /// Perform an Export with passwords
        /// </summary>
        Task ExportWithPasswords();

        /// <summary>
        /// Perform an Export without passwords
        /// </summary>
        Task ExportWithoutPasswords();

        /// <summary>
        /// Duplicates the project asynchronous.
        /// </summary>
        /// <param name="duplicateAsNew">if set to <c>true</c> [duplicate as new].</param>
        Task DuplicateProject(bool duplicateAsNew = false);
    }
}
