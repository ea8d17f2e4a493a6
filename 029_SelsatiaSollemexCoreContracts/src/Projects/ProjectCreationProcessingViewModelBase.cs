namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using System;
    using System.Windows.Input;
    using System.Windows.Media;

    using Autofac;
    using Prism.Interactivity.InteractionRequest;
    using Selsatia.Sollemex.Core.Contracts;
    using Resources = Selsatia.Sollemex.Resources;

    /// <summary>The ProjectCreationProcessingViewModelBase class stores methods and attributes which are necessary for both wizards project processing.</summary>
    public class ProjectCreationProcessingViewModelBase : ProcessingViewModel
    {
        /// <summary>Initializes a new instance of the <see cref="ProjectCreationProcessingViewModelBase" /> class.</summary>
        /// <param name="container">The container.</param>
        public ProjectCreationProcessingViewModelBase(IComponentContext container)
            : base(container)
        {
            // The dummy tile is built once in the constructor, so its texts are fixed for the
            // lifetime of this view model.
            this.ProjectTileDummyViewModel = this.GetDummyProjectViewModel();
        }

        /// <summary>Gets the project tile dummy view model.</summary>
        public IProjectTileDummyViewModel ProjectTileDummyViewModel { get; }

        /// <summary>Gets the dummy project view model.</summary>
        /// <returns>The <see cref="IProjectTileDummyViewModel" />.</returns>
        private IProjectTileDummyViewModel GetDummyProjectViewModel()
        {
            // A plain new instance, not resolved from the container, so it has no commands or
            // services behind it.
            return new DummyWorkbenchViewModel();
        }

        /// <summary>The DummyWorkbenchViewModel class stores methods and attributes for a dummy project tile.</summary>
        private class DummyWorkbenchViewModel : IProjectTileDummyViewModel, IWorkbenchItemViewModelBase
        {
            /// <summary>Initializes a new instance of the <see cref="DummyWorkbenchViewModel" /> class.</summary>
            public DummyWorkbenchViewModel()
            {
                // Only the name and logical name are set; every other member keeps its default, so
                // commands and brushes are null and dates are DateTime.MinValue.
                this.ProjectName = Resources.Resources.DefaultTextNewProject;
                // A fixed placeholder shown on the preview tile; it is not derived from any
                // project ID.
                this.ProjectLogicalName = "Logical-name";
            }

            /// <summary>Gets the change brush command.</summary>
            /// <value>The change brush command.</value>
            public ICommand ChangeBrushCommand { get; }

            /// <summary>Gets the creation date of the project.</summary>
            /// <value>The creation date.</value>
            public DateTime CreationDate { get; }

            /// <summary>Gets the background brush of the project tile.</summary>
            /// <value>The project tile background.</value>
            public Brush CurrentProjectBackground { get; }

            /// <summary>Gets the duplicate project command.</summary>
            /// <value>The duplicate project command.</value>
            public ICommand DuplicateProjectCommand { get; }

            /// <summary>Gets the duplicate project as new command.</summary>
            /// <value>The duplicate project as new command.</value>
            public ICommand DuplicateProjectAsNewCommand { get; }

            /// <summary>Gets the project export command using the with passwords parameter.</summary>
            /// <value>The project export command.</value>
            public ICommand ExportWithPasswordsCommand { get; }

            /// <summary>Gets the project export command using the without passwords parameter.</summary>
            /// <value>The project export command.</value>
            public ICommand ExportWithoutPasswordsCommand { get; }

            /// <summary>Gets the last time the project was opened in the development environment.</summary>
            /// <value>The last used time.</value>
            public DateTime LastUsedTime { get; }

            /// <summary>Gets the default text indicating the loading process of the project.</summary>
            /// <value>The loading.</value>
            public string Loading { get; }

            /// <summary>Gets the delete project menu string.</summary>
            /// <value>The menu string delete project.</value>
            public string MenuStringDeleteProject { get; }

            /// <summary>Gets the duplicate project menu string.</summary>
            /// <value>The menu string duplicate project.</value>
            public string MenuStringDuplicateProject { get; }

            /// <summary>Gets the duplicate as new project menu string.</summary>
            /// <value>The menu string duplicate as new project.</value>
            public string MenuStringDuplicateAsNewProject { get; }

            /// <summary>Gets the project export menu string with the parameter passwords.</summary>
            /// <value>The menu string export project with passwords.</value>
            public string MenuStringExportProjectWithPasswords { get; }

            /// <summary>Gets the project export menu string with the parameter withouth passwords.</summary>
            /// <value>The menu string export project without passwords.</value>
            public string MenuStringExportProjectWithoutPasswords { get; }

            /// <summary>Gets the open in new window menu string.</summary>
            /// <value>The menu string open in new window.</value>
            public string MenuStringOpenInNewWindow { get; }

            /// <summary>Gets the open project menu string.</summary>
            /// <value>The menu string open project.</value>
            public string MenuStringOpenProject { get; }

            /// <summary>Gets the remove from list menu string.</summary>
            /// <value>The menu string remove from list.</value>
            public string MenuStringRemoveFromList { get; }

            /// <summary>Gets the rename menu string.</summary>
            /// <value>The menu string rename.</value>
            public string MenuStringRename { get; }

            /// <summary>
            /// Like the other menu strings on this dummy, this stays null because nothing assigns
            /// it.
            /// </summary>
            public string MenuStringChangeProjectId { get; }

            /// <summary>Gets the open project in new window command.</summary>
            /// <value>The open project in new window command.</value>
            public ICommand OpenProjectInNewWindowCommand { get; }

            /// <summary>Gets the open project command.</summary>
            /// <value>The open view command.</value>
            public ICommand OpenViewCommand { get; }

            /// <summary>Gets the project confirmation interaction request.</summary>
            /// <value>The project confirmation request.</value>
            public InteractionRequest<Confirmation> ProjectConfirmationRequest { get; }

            /// <summary>Gets the name of the project.</summary>
            /// <value>The name of the project.</value>
            public string ProjectName { get; set; }

            /// <summary>Gets the logical name of the project.</summary>
            /// <value>The logical name of the project.</value>
            public string ProjectLogicalName { get; set; }

            /// <summary>Gets the rename command.</summary>
            /// <value>The rename command.</value>
            public ICommand RenameCommand { get; }

            /// <summary>Gets the save logical name command.</summary>
            /// <value>The save logical name command.</value>
            public ICommand SaveLogicalNameCommand { get; }

            /// <summary>Gets a value indicating whether [show busy indicator].</summary>
            /// <value><c>true</c> if [show busy indicator]; otherwise, <c>false</c>.</value>
            public bool ShowBusyIndicator { get; }

            /// <summary>Gets the change project tile color tooltip.</summary>
            /// <value>The tooltip change project tile color.</value>
            public string TooltipChangeProjectTileColor { get; }

            /// <summary>Gets the edit project name tooltip.</summary>
            /// <value>The tooltip edit project name.</value>
            public string TooltipEditProjectName { get; }

            /// <summary>Gets the open menu tooltip.</summary>
            /// <value>The tooltip open menu.</value>
            public string TooltipOpenMenu { get; }

            /// <summary>Gets the text of the version.</summary>
            /// <value>The text of the version.</value>
            public string VersionText { get; }

            /// <summary>Gets the primary sort number of the project tile.</summary>
            /// <value>The primary sort number.</value>
            public int PrimarySortMember { get; }

            /// <summary>Gets the name of the project tile.</summary>
            /// <value>The name of the sort member.</value>
            public string SortMemberName { get; }

            /// <summary>Gets the creation date of the project tile.</summary>
            /// <value>The creation date.</value>
            public DateTime SortMemberCreationDate { get; }

            /// <summary>Gets the last changed date of the project tile.</summary>
            /// <value>The sort member last changed.</value>
            public DateTime SortMemberLastChanged { get; }

            /// <summary>Gets the project duplication hint text.</summary>
            /// <value>The project duplicating hint text.</value>
            public string ProjectDuplicatingHintText { get; }
        }
    }
}
