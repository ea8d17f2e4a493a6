/*
 * Backs one project tile: it wraps an IProjectModel, mirrors its name, logical name and tile
 * colour, and exposes commands for opening, renaming, recolouring, duplicating and exporting the
 * project. Property observers copy model changes into the view model. User edits are validated
 * into the errors container, and rename, logical-name and colour changes are written back only
 * through updateWorkbenchProjectService.ModifyProject. Duplicate and both exports first compare
 * the project's data model version with the installed one and show an install dialog on mismatch.
 * Opening a project runs a version check and an optional old-project dialog, then either navigates
 * or closes the project again.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Export;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Ui.Common;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Core.Ui.Navigation;
using Selsatia.Sollemex.Core.Ui.Project.OldProject;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;
using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    using Resources = Selsatia.Sollemex.Resources.Resources;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    /// <summary>
    ///     View model of a project.
    /// </summary>
    public class ProjectViewModel : ValidatableBindableBase, IProjectViewModel
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectViewModel));
        private readonly IComponentVersions componentVersions;
        private readonly Func<IProjectModel, IProjectOpenOperation> createProjectOpenOperation;
        private readonly IProjectDuplicateService duplicateService;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IProjectExportViewModel projectExportViewModel;
        private readonly ICurrentProjectProvider projectProvider;
        private readonly IProjectValidator projectValidator;
        private readonly IInstallObvobexVersionDialog installObvobexWithVersionDialog;
        private readonly IPropertyValidator propertyValidator;
        private readonly ICloseProjectOperation closeProjectOperation;
        private readonly IApplication application;
        private readonly Lazy<string> versionText;
        private readonly IOpenOldProjectDialogService openOldProjectDialogService;
        private readonly IUpdateWorkbenchProjectService updateWorkbenchProjectService;
        private Lazy<System.Windows.Media.Brush> currentProjectBackground;
        /// <summary>
        /// Replaced on every OpenProject call that passes the open-project guard and read only
        /// inside that method.
        /// </summary>
        private IProjectOpenOperation openProjectOperation;
        private string projectName;
        private string logicalName;

        public ProjectViewModel(IProjectModel model, IProjectValidator projectValidator,
            ICurrentProjectProvider projectProvider,
            INavigationRequestPerformer navigationRequestPerformer, INewWindowManager newWindowManager,
            InteractionRequest<Confirmation> interactionRequest, IProjectExportViewModel projectExportViewModel,
            IProjectDuplicateService duplicateService, Func<IProjectModel, IProjectOpenOperation> createProjectOpenOperation,
            IComponentVersions componentVersions, IPropertyObserverFactory propertyObserverFactory,
            IInstallObvobexVersionDialog installObvobexWithVersionDialog, IPropertyValidator propertyValidator,
            ICloseProjectOperation closeProjectOperation, IApplication application,
            IOpenOldProjectDialogService openOldProjectDialogService, IUpdateWorkbenchProjectService updateWorkbenchProjectService)
        {
            this.Model = model;
            this.propertyValidator = propertyValidator;
            this.closeProjectOperation = closeProjectOperation;
            this.application = application;
            this.openOldProjectDialogService = openOldProjectDialogService;
            this.updateWorkbenchProjectService = updateWorkbenchProjectService;
            this.createProjectOpenOperation = createProjectOpenOperation;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.projectValidator = projectValidator;
            this.projectProvider = projectProvider;
            this.projectExportViewModel = projectExportViewModel;
            this.ProjectConfirmationRequest = interactionRequest;
            this.duplicateService = duplicateService;
            this.componentVersions = componentVersions;
            this.installObvobexWithVersionDialog = installObvobexWithVersionDialog;
            // The text is built once on first read of VersionText; later changes to the model's
            // versions do not update it.
            this.versionText = new Lazy<string>(this.GetVersionText);
            // Builds the first lazy brush before the observers are registered, so
            // CurrentProjectBackground works right after construction.
            this.RefreshProjectColor();

            // Each observer re-reads the model property when it changes and pushes it through the
            // view-model setter, so the incoming value is validated and a change notification is
            // raised.
            propertyObserverFactory?.Create(Model, () => Model.EntityName,
                                             ignore => { ProjectName = Model.EntityName; })?.Register(this);

            propertyObserverFactory?.Create(Model, () => Model.LogicalName,
                                             ignore => { ProjectLogicalName = Model.LogicalName; })?.Register(this);

            // RefreshProjectColor is used directly as the callback; it ignores its argument and
            // just replaces the lazy brush.
            propertyObserverFactory?.Create(Model, () => Model.CurrentProjectBackground,
                                             this.RefreshProjectColor).Register(this);

            ChangeBrushCommand = new RelayCommand(param => { this.ChangeBrush((System.Windows.Media.Brush)param); });
            // ConfigureAwait(true) keeps the continuation on the captured context, so the command
            // resumes there after the duplicate finishes.
            this.DuplicateProjectCommand = new RelayCommand(async ignore => { await this.DuplicateProject().ConfigureAwait(true); });
            this.DuplicateProjectAsNewCommand = new RelayCommand(async ignore => { await this.DuplicateProject(true); });
            this.ExportWithPasswordsCommand = new RelayCommand(async ignore => { await this.ExportWithPasswords(); });
            this.ExportWithoutPasswordsCommand = new RelayCommand(async ignore => { await this.ExportWithoutPasswords(); });
            // The window is opened with a null first argument plus this project's id and current
            // display name.
            this.OpenProjectInNewWindowCommand = new RelayCommand(ignore =>
                  newWindowManager.OpenNewWindow(null, this.Model.Id, this.ProjectName));
            this.OpenViewCommand = new RelayCommand(ignore => { this.OpenProject(); });
            this.RenameCommand = new RelayCommand(ignore => { this.ProjectRename(); });
            this.SaveLogicalNameCommand = new RelayCommand(ignore => { this.SaveLogicalName(); });
        }

        public ICommand ChangeBrushCommand { get; }

        public DateTime CreationDate => this.Model.Created;

        public System.Windows.Media.Brush CurrentProjectBackground => this.currentProjectBackground.Value;

        public ICommand DuplicateProjectCommand { get; }

        public ICommand DuplicateProjectAsNewCommand { get; }

        public ICommand ExportWithPasswordsCommand { get; }

        public ICommand ExportWithoutPasswordsCommand { get; }

        public IIdObject Id => this.Model.Id;

        /// <summary>
        /// The explicit interface member builds a new IdObject from the model id's UriString on
        /// every read, so two reads give different instances with the same URI.
        /// </summary>
        Universal.Interfaces.IIdObject Universal.Interfaces.ViewModels.IViewModel.Id => new Universal.Model.IdObject(this.Model.Id.UriString);

        public DateTime LastUsedTime => this.Model.LastChanged;

        public string Loading => Resources.Loading;

        public string MenuStringDeleteProject => Resources.ProjectTileMenu_DeleteProject;

        public string MenuStringDuplicateProject => Resources.DuplicateProject;

        public string MenuStringDuplicateAsNewProject => Resources.DuplicateAsNewProject;

        public string MenuStringExportProjectWithPasswords => Resources.ProjectTileMenu_ExportWithPasswords;

        public string MenuStringExportProjectWithoutPasswords => Resources.ProjectTileMenu_ExportWithoutPasswords;

        public string MenuStringOpenInNewWindow => Resources.ProjectTileMenuOpenInNewWindow;

        public string MenuStringOpenProject => Resources.ProjectTileMenuOpenProject;

        public string MenuStringRemoveFromList => Resources.ProjectTileMenuRemoveFromList;

        public string MenuStringRename => Resources.ProjectTileMenu_Rename;

        public string MenuStringChangeProjectId => Resources.ProjectTileMenu_ChangeProjectId;

        public IProjectModel Model { get; }

        public ICommand OpenProjectInNewWindowCommand { get; }

        public ICommand OpenViewCommand { get; }

        public InteractionRequest<Confirmation> ProjectConfirmationRequest { get; }

        public IIdObject ProjectId => this.Model.Id;

        public string ProjectName
        {
            // The first read caches the model's name; after that, the local field holds any user
            // edit until a rename succeeds through the observer, ResetValidationErrors runs, or a
            // failed rename reverts it.
            get { return this.projectName ?? (this.projectName = this.Model.EntityName); }
            set
            {
                // Assigning the same string does nothing: no validation and no notification.
                if (value != this.projectName)
                {
                    this.projectName = value;
                    this.ValidateProjectName(value);
                    this.RaisePropertyChanged(nameof(this.ProjectName));
                }
            }
        }

        public string ProjectLogicalName
        {
            // Same lazy caching as ProjectName, but for the logical name.
            get { return this.logicalName ?? (this.logicalName = this.Model.LogicalName); }
            set
            {
                // Unlike ProjectName, every assignment validates and notifies, even when the value
                // is unchanged.
                this.logicalName = value;
                this.ValidateProjectLogicalName(value);
                this.RaisePropertyChanged(nameof(this.ProjectLogicalName));
            }
        }

        public ICommand RenameCommand { get; }

        public ICommand SaveLogicalNameCommand { get; }

        public bool ShowBusyIndicator
        {
            get { return this.Get<bool>(nameof(this.ShowBusyIndicator)); }
            set { this.Set(value, nameof(this.ShowBusyIndicator)); }
        }

        public string TooltipChangeProjectTileColor => Resources.TooltipChangeProjectTileColor;

        public string TooltipEditProjectName => Resources.TooltipEditProjectName;

        public string TooltipOpenMenu => Resources.TooltipOpenMenu;

        public string VersionText => this.versionText.Value;

        /// <summary>
        /// The same constant for every tile, so sorting on it never separates two projects.
        /// </summary>
        public int PrimarySortMember => 0;

        public string SortMemberName => this.ProjectName;

        public DateTime SortMemberCreationDate => this.CreationDate;

        public DateTime SortMemberLastChanged => this.LastUsedTime;

        /// <summary>
        ///     Setter must fire <see cref="IProjectViewModel.PropertyChanged" /> in case the project is duplicated!
        /// </summary>
        public string ProjectDuplicatingHintText
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        public void CloseProject()
        {
            // Closes whichever project the provider holds as current; this model's id is not
            // passed.
            this.projectProvider.CloseProject();
        }

        public T GetModel<T>() where T : class
        {
            // Returns null when the model is not of type T.
            return this.Model as T;
        }

        public async Task DuplicateProject(bool duplicateAsNew = false)
        {
            // The hint is set before the version check, so it changes even when the install dialog
            // is shown instead of a duplicate.
            this.ProjectDuplicatingHintText = duplicateAsNew ? Resources.ProjectDuplicationAsNewHintText : Resources.ProjectDuplicationHintText;
            if (this.VersionsMatch())
            {
                using (MouseCursor.Create())
                {
                    // The busy indicator and the disabled main window stop any other action on the
                    // project while the duplicate runs. Both are restored when the awaited
                    // call ends, also when it throws.
                    this.ShowBusyIndicator = true;
                    this.application.SetMainWindowIsEnabled(false);
                    try
                    {
                        // ConfigureAwait(true) resumes on the captured context, so the finally
                        // block updates the bound ShowBusyIndicator and the main window state on
                        // that context.
                        await this.duplicateService.Execute(this.Model, false, duplicateAsNew).ConfigureAwait(true);
                    }
                    finally
                    {
                        this.ShowBusyIndicator = false;
                        this.application.SetMainWindowIsEnabled(true);
                    }
                }
            }
            else
            {
                // On version mismatch nothing is duplicated; the dialog shows the project's
                // Version, not its DataModelVersion.
                await this.InstallObvobexVersionDialog(this.Model.Version);
            }
        }

        public async Task ExportWithPasswords()
        {
            if (this.VersionsMatch())
            {
                using (MouseCursor.Create())
                {
                    // This call is not awaited, so the wait cursor covers only the synchronous
                    // part of Execute.
                    this.projectExportViewModel.Execute(this.Model);
                }
            }
            else
            {
                await this.InstallObvobexVersionDialog(this.Model.Version);
            }
        }

        public async Task ExportWithoutPasswords()
        {
            if (this.VersionsMatch())
            {
                using (MouseCursor.Create())
                {
                    // Awaited inside the using block, so the cursor stays until the
                    // password-stripping export completes.
                    await this.projectExportViewModel.ExecuteAndRemovePasswordsAsync(this.Model);
                }
            }
            else
            {
                await this.InstallObvobexVersionDialog(this.Model.Version);
            }
        }

        public bool ProjectNameIsUnique(string value)
        {
            return this.projectValidator.IsProjectNameUnique(this.Model.Id, value);
        }

        public void ResetValidationErrors()
        {
            // Restores the cached name from the model without raising PropertyChanged, so bound
            // views keep showing the old text until something else notifies.
            this.ErrorsContainer.ClearErrors(() => this.ProjectName);
            this.projectName = this.Model.EntityName;
        }

        private void ChangeBrush(System.Windows.Media.Brush brush)
        {
            // The brush is turned into a string array in the same shape the model stores, so the
            // two can be compared element by element.
            var newColor = brush.ToStringArray();

            // Choosing the current colour again skips the write, so no change-log entry is made.
            if (newColor.SequenceEqual(Model.CurrentProjectBackground)) return;

            // The string argument is passed along as a change-log key; the model is changed inside
            // the delegate, and the tile is refreshed later by the CurrentProjectBackground
            // observer.
            this.updateWorkbenchProjectService.ModifyProject(project =>
            {
                project.CurrentProjectBackground = newColor;
            }, Model, "ChangeLogChangeProjectColor");
        }

        private string GetVersionText()
        {
            var versionInProject = this.Model.DataModelVersion;
            var versionDataModelInConfig = this.componentVersions.DataModel;

            // Compares short forms of the data model versions; when they match the result is an
            // empty string.
            if (versionInProject.ToShortString() == versionDataModelInConfig.ToShortString())
                return string.Empty;

            // Otherwise the text shows the project's Version rather than its DataModelVersion.
            return Resources.VersionString + " " + this.Model.Version.ToShortString();
        }

        private void OpenProject()
        {
            // Does nothing when any project is already open.
            if (!this.projectProvider.IsProjectOpen())
            {
                // A fresh open operation is created per attempt from the injected factory.
                this.openProjectOperation = this.createProjectOpenOperation.Invoke(this.Model);
                if (this.openProjectOperation.VersionMatches)
                {
                    // Short-circuit order matters: the project is opened only after the dialog
                    // service agrees, and a missing service counts as a refusal.
                    if ((this.openOldProjectDialogService?.ShouldOpenProject(this.Model) ?? false)
                        && this.projectProvider.OpenProject(this.Model) == ProjectOpenResult.Success)
                    {
                        ProjectNavigationHelper.PerformNavigationOnProjectOpen(this.navigationRequestPerformer, this.Model.Id);
                        Log.InfoFormat("Project opened [name:{0}, id:{1}]", this.Model.EntityName, this.Model.Id.Id);
                    }
                    else
                    {
                        // Cancel the opening if the user decides so or the project could not be opened
                        this.closeProjectOperation.Execute(this.Model.Id);
                    }
                }
                else
                {
                    // The watch on the logical name brackets the mismatch handling and the close,
                    // and is stopped afterwards.
                    this.openOldProjectDialogService.WatchForProjectDuplicate(this.Model.LogicalName);
                    this.openProjectOperation.HandleVersionMismatch(this.Model);
                    this.closeProjectOperation.Execute(this.Model.Id);
                    this.openOldProjectDialogService.StopWatchingForProjectDuplicate(this.Model.LogicalName);
                }
            }
        }

        private void ProjectRename()
        {
            // Renames only when the name has no validation errors and differs from the model; for
            // example, typing an empty name adds ProjectNameIsEmpty, so this command instead
            // clears the errors, restores the model name and notifies, and the tile shows the old
            // name again.
            if (!this.GetErrors(() => this.ProjectName).Any() && this.Model.EntityName != projectName)
            {
                Log.Info("setting entityname to " + projectName);
                this.updateWorkbenchProjectService.ModifyProject(project =>
                {
                    // The delegate reads the field when ModifyProject invokes it, not when the
                    // command started.
                    project.EntityName = this.projectName;
                }, Model);
            }
            else
            {
                // This branch also runs when the name is unchanged, which simply re-syncs the
                // field with the model.
                Log.Info("VIEW MODEL has errors. won't change project name");
                this.ErrorsContainer.ClearErrors(() => this.ProjectName);
                this.projectName = this.Model.EntityName;
                this.RaisePropertyChanged(() => this.ProjectName);
            }
        }

        private void SaveLogicalName()
        {
            if (!this.GetErrors(() => this.ProjectLogicalName).Any() && this.Model.LogicalName != logicalName)
            {
                // Same flow as rename, but with a change-log key and the logical-name errors.
                this.updateWorkbenchProjectService.ModifyProject(project =>
                {
                    project.LogicalName = logicalName;
                }, Model, "ChangeLogChangeProjectLogicalName");
            }
            else
            {
                this.ErrorsContainer.ClearErrors(() => this.ProjectLogicalName);
                this.logicalName = this.Model.LogicalName;
                this.RaisePropertyChanged(() => this.ProjectLogicalName);
            }
        }

        private void ValidateProjectName(string value)
        {
            // Old errors are cleared first so each edit is judged only on the new value.
            this.ErrorsContainer.ClearErrors(() => this.ProjectName);
            IList<string> errors = new List<string>();
            if (string.IsNullOrWhiteSpace(value))
            {
                errors.Add(Resources.ProjectNameIsEmpty);
            }
            // Uniqueness is checked even for empty values, so one value can collect several
            // messages; a duplicate 41-character name gets both the not-unique and the length
            // message.
            if (!ProjectNameIsUnique(value))
            {
                errors.Add(Resources.ProjectNameIsNotUnique);
            }

            // A null value skips this check; 40 characters pass and 41 fail.
            if (value != null && value.Length > 40)
            {
                errors.Add(Resources.ProjectNameExceedsMaxLength);
            }
            // Setting an empty list leaves ProjectName without errors, which is what ProjectRename
            // tests via GetErrors.
            this.ErrorsContainer.SetErrors(() => this.ProjectName, errors);
        }

        private void ValidateProjectLogicalName(string value)
        {
            this.ErrorsContainer.ClearErrors(() => this.ProjectLogicalName);
            IList<string> errors = new List<string>();
            if (string.IsNullOrWhiteSpace(value))
            {
                errors.Add(Resources.ProjectValidationLogicalNameIsEmpty);
            }

            // The logical name is checked by the property validator even when it is empty, so an
            // empty value may collect two messages.
            if (!this.propertyValidator.IsLogicalNameValid(value))
            {
                errors.Add(Resources.ValidationLogicalNameIsInvalid);
            }

            this.ErrorsContainer.SetErrors(() => this.ProjectLogicalName, errors);
        }

        private bool VersionsMatch()
        {
            // Uses Equals on the full versions, unlike GetVersionText, which compares short
            // strings, so the two checks can disagree.
            return this.Model.DataModelVersion.Equals(this.componentVersions.DataModel);
        }

        private Task InstallObvobexVersionDialog(Version version)
        {
            // The same injected dialog instance is reused, so its Title and Content are
            // overwritten before each show.
            this.installObvobexWithVersionDialog.Title = Resources.Project_has_an_other_version_Title;
            // Format argument 0 is the project version and argument 1 is the installed Obvobex
            // version.
            this.installObvobexWithVersionDialog.Content = string.Format(Resources.Project_has_an_other_version_Content,
                                                                      version.ToShortString(), this.componentVersions.Obvobex.ToShortString());
            // The returned task completes when the dialog does, and callers await it.
            return this.installObvobexWithVersionDialog.ShowDialogAsync();
        }

        private void RefreshProjectColor(IProjectModel projectModel = null)
        {
            // Each call installs a new lazy brush, so the colour is re-parsed from the model on
            // the next read of CurrentProjectBackground.
            this.currentProjectBackground = new Lazy<System.Windows.Media.Brush>(() =>
            {
                if (this.Model != null)
                {
                    // The four stored strings are parsed as bytes in alpha, red, green, blue
                    // order; for example, ["255","0","128","0"] yields an opaque brush with red 0,
                    // green 128, blue 0, and any value that byte.Parse rejects throws on first
                    // read.
                    return new System.Windows.Media.SolidColorBrush(
                        System.Windows.Media.Color.FromArgb(byte.Parse(this.Model.CurrentProjectBackground[0]),
                            byte.Parse(this.Model.CurrentProjectBackground[1]),
                            byte.Parse(this.Model.CurrentProjectBackground[2]),
                            byte.Parse(this.Model.CurrentProjectBackground[3])));
                }

                // Without a model, the tile background is null.
                return null;
            });
            // Notifying makes bindings read the property again, which builds the brush from the
            // new lazy value.
            this.RaisePropertyChanged(() => this.CurrentProjectBackground);
        }
    }
}
