/*
 * View model for one project tile. It mirrors an IProjectModel's name, logical name, dates,
 * version text and tile color for binding, and offers commands to open, rename, recolor, duplicate
 * and export the project, or open it in a new window. Property observers pass model changes to the
 * name, logical name and color back into the view model. Name and logical-name edits sit in local
 * fields and are validated on every set. The rename and save commands write them to the model
 * through a fresh repository only when no errors remain; otherwise they revert to the model value.
 * Duplicate and export first compare data model versions and show the install-version dialog on a
 * mismatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Export;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Interfaces.Project;
using Selsatia.Sollemex.Core.Project.Validation;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Core.Project
{
  public class ProjectViewModel : ValidatableBindableBase, IProjectViewModel
  {
    private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ProjectViewModel));

    private readonly IComponentVersions componentVersions;
    private readonly Func<IProjectModel, IProjectOpenOperation> createProjectOpenOperation;
    private readonly IProjectDuplicateService duplicateService;
    private readonly INavigationRequestPerformer navigationRequestPerformer;
    private readonly IProjectExportOperation projectExportOperation;
    private readonly ICurrentProjectProvider projectProvider;
    private readonly IProjectValidator projectValidator;
    private readonly IRepositoryFactory repositoryFactory;
    private readonly IInstallObvobexVersionDialog installObvobexWithVersionDialog;
    private readonly IPropertyValidator propertyValidator;
    private readonly ICloseProjectOperation closeProjectOperation;
    private readonly IApplication application;
    /// <summary>
    /// Computed once, on the first VersionText read, and then kept.
    /// </summary>
    private readonly Lazy<string> versionText;
    /// <summary>
    /// RefreshProjectColor swaps in a new lazy, so each refresh parses the model's color strings
    /// again on the next read.
    /// </summary>
    private Lazy<Brush> currentProjectBackground;
    /// <summary>
    /// Replaced on every OpenProject call by a new operation from the injected factory.
    /// </summary>
    private IProjectOpenOperation openProjectOperation;
    private string projectName;
    private string logicalName;

    public ProjectViewModel(IProjectModel model, IProjectValidator projectValidator, ICurrentProjectProvider projectProvider, INavigationRequestPerformer navigationRequestPerformer, INewWindowManager newWindowManager, InteractionRequest<Confirmation> interactionRequest, IProjectExportOperation projectExportOperation, IProjectDuplicateService duplicateService, Func<IProjectModel, IProjectOpenOperation> createProjectOpenOperation, IComponentVersions componentVersions, IRepositoryFactory repositoryFactory, IPropertyObserverFactory propertyObserverFactory, IInstallObvobexVersionDialog installObvobexWithVersionDialog, IPropertyValidator propertyValidator, ICloseProjectOperation closeProjectOperation, ISettingsModel settingModel, IApplication application)
    {
      Model = model;
      this.propertyValidator = propertyValidator;
      this.closeProjectOperation = closeProjectOperation;
      this.application = application;
      this.createProjectOpenOperation = createProjectOpenOperation;
      this.navigationRequestPerformer = navigationRequestPerformer;
      this.projectValidator = projectValidator;
      this.projectProvider = projectProvider;
      this.projectExportOperation = projectExportOperation;
      ProjectConfirmationRequest = interactionRequest;
      this.duplicateService = duplicateService;
      this.componentVersions = componentVersions;
      this.repositoryFactory = repositoryFactory;
      this.installObvobexWithVersionDialog = installObvobexWithVersionDialog;
      versionText = new Lazy<string>(GetVersionText);
      // Called before the observers are registered, so CurrentProjectBackground has a lazy to read
      // from the start.
      RefreshProjectColor();
      // A model name change goes through the setter, so it is revalidated and raises change
      // notification like a user edit.
      propertyObserverFactory.Create(Model, () => Model.EntityName, ignore => ProjectName = Model.EntityName).Register(this);
      propertyObserverFactory.Create(Model, () => Model.LogicalName, ignore => ProjectLogicalName = Model.LogicalName).Register(this);
      // RefreshProjectColor fits this callback through its optional parameter, which it ignores.
      propertyObserverFactory.Create(Model, () => Model.CurrentProjectBackground, RefreshProjectColor).Register(this);
      ChangeBrushCommand = new RelayCommand(param => ChangeBrush((Brush) param));
      DuplicateProjectCommand = new RelayCommand(async ignore => await DuplicateProject());
      DuplicateProjectAsNewCommand = new RelayCommand(async ignore => await DuplicateProject(true));
      ExportCommand = new RelayCommand(async ignore => await ExportProject());
      // The new window gets the service URI from settings, the model id and the current
      // ProjectName, which may be an unsaved edit.
      OpenProjectInNewWindowCommand = new RelayCommand(ignore => newWindowManager.OpenNewWindow(new Uri(settingModel.ServiceUri), Model.Id, ProjectName));
      OpenViewCommand = new RelayCommand(ignore => OpenProject());
      RenameCommand = new RelayCommand(ignore => ProjectRename());
      SaveLogicalNameCommand = new RelayCommand(ignore => SaveLogicalName());
    }

    public ActionMessage ActionMessage
    {
      get { return new ActionMessage(); }
    }

    public ICommand ChangeBrushCommand { get; }

    public DateTime CreationDate
    {
      get { return Model.Created; }
    }

    public Brush CurrentProjectBackground
    {
      get { return currentProjectBackground.Value; }
    }

    public ICommand DuplicateProjectCommand { get; }

    public ICommand DuplicateProjectAsNewCommand { get; }

    public ICommand ExportCommand { get; }

    public IIdObject Id
    {
      get { return Model.Id; }
    }

    public DateTime LastUsedTime
    {
      get { return Model.LastChanged; }
    }

    public string Loading
    {
      get { return Resources.Resources.Loading; }
    }

    public string MenuStringDeleteProject
    {
      get { return Resources.Resources.ProjectTileMenu_DeleteProject; }
    }

    public string MenuStringDuplicateProject
    {
      get { return Resources.Resources.DuplicateProject; }
    }

    public string MenuStringDuplicateAsNewProject
    {
      get { return Resources.Resources.DuplicateAsNewProject; }
    }

    public string MenuStringExportProject
    {
      get { return Resources.Resources.ProjectTileMenu_Export; }
    }

    public string MenuStringOpenInNewWindow
    {
      get { return Resources.Resources.ProjectTileMenuOpenInNewWindow; }
    }

    public string MenuStringOpenProject
    {
      get { return Resources.Resources.ProjectTileMenuOpenProject; }
    }

    public string MenuStringRemoveFromList
    {
      get { return Resources.Resources.ProjectTileMenuRemoveFromList; }
    }

    public string MenuStringRename
    {
      get { return Resources.Resources.ProjectTileMenu_Rename; }
    }

    public string MenuStringChangeProjectId
    {
      get { return Resources.Resources.ProjectTileMenu_ChangeProjectId; }
    }

    public IProjectModel Model { get; }

    public ICommand OpenProjectInNewWindowCommand { get; }

    public ICommand OpenViewCommand { get; }

    public InteractionRequest<Confirmation> ProjectConfirmationRequest { get; }

    public IIdObject ProjectId
    {
      get { return Model.Id; }
    }

    public string ProjectName
    {
      // Filled from the model name on the first read. After that the field holds the possibly
      // unsaved edit until a rename or reset copies the model name back.
      get { return projectName ?? (projectName = Model.EntityName); }
      set
      {
        projectName = value;
        // The value is stored even when it is invalid. The errors go into ErrorsContainer, where
        // ProjectRename checks them before saving.
        ValidateProjectName(value);

        OnPropertyChanged(() => ProjectName);
      }
    }

    public string ProjectLogicalName
    {
      // Follows the same fill-then-edit rule as ProjectName. SaveLogicalName commits the edit.
      get { return logicalName ?? (logicalName = Model.LogicalName); }
      set
      {
        logicalName = value;
        ValidateProjectLogicalName(value);

        OnPropertyChanged(() => ProjectLogicalName);
      }
    }

    public ICommand RenameCommand { get; }

    public ICommand SaveLogicalNameCommand { get; }

    public bool ShowBusyIndicator
    {
      get { return Get<bool>(); }
      set { Set(value); }
    }

    public string TooltipChangeProjectTileColor
    {
      get { return Resources.Resources.TooltipChangeProjectTileColor; }
    }

    public string TooltipEditProjectName
    {
      get { return Resources.Resources.TooltipEditProjectName; }
    }

    public string TooltipOpenMenu
    {
      get { return Resources.Resources.TooltipOpenMenu; }
    }

    public string VersionText
    {
      get { return versionText.Value; }
    }

    #region Implementation of IWorkbenchItemViewModelBase

    public int PrimarySortMember
    {
      get { return 0; }
    }

    public string SortMemberName
    {
      // Sorting by name uses the possibly unsaved ProjectName edit, not Model.EntityName.
      get { return ProjectName; }
    }

    public DateTime SortMemberCreationDate
    {
      get { return CreationDate; }
    }

    public DateTime SortMemberLastChanged
    {
      get { return LastUsedTime; }
    }

    public string ProjectDuplicatingHintText
    {
      get { return Get<string>(); }
      set { Set(value); }
    }

    #endregion

    #region ProjectViewModel

    public void CloseProject()
    {
      projectProvider.CloseProject();
    }

    public T GetModel<T>() where T : class
    {
      return Model as T;
    }

    public async Task DuplicateProject(bool duplicateAsNew = false)
    {
      // The hint text is set before the version check, so it changes even when only the mismatch
      // dialog follows.
      ProjectDuplicatingHintText = duplicateAsNew ? Resources.Resources.ProjectDuplicationAsNewHintText : Resources.Resources.ProjectDuplicationHintText;
      if (VersionsMatch())
      {
        // The cursor scope spans the awaited duplicate and is disposed only after it finishes or
        // throws.
        using (MouseCursor.Create(null))
        {
          ShowBusyIndicator = true;
          // The main window is disabled while the duplicate runs; both are restored when Execute
          // ends, also when it throws.
          application.SetMainWindowIsEnabled(false);
          try
          {
            var result = await duplicateService.Execute(Model, false, duplicateAsNew);
          }
          finally
          {
            ShowBusyIndicator = false;
            application.SetMainWindowIsEnabled(true);
          }
        }
        // The early return leaves the dialog below for the mismatch case only.
        return;
      }
      // On a mismatch the dialog shows the project's Version, not the data model version that was
      // compared.
      await InstallObvobexVersionDialog(Model.Version);
    }

    public async Task ExportProject()
    {
      if (VersionsMatch())
      {
        using (MouseCursor.Create(null))
        {
          // Export runs synchronously inside the cursor scope; only the mismatch path awaits
          // anything.
          projectExportOperation.Execute(Model);
        }
        return;
      }

      await InstallObvobexVersionDialog(Model.Version);
    }

    public bool ProjectNameIsUnique(string value)
    {
      // Passes this model's id and the candidate name to the validator. ValidateProjectName calls
      // this on every name set.
      return projectValidator.IsProjectNameUnique(Model.Id, value);
    }

    public void ResetValidationErrors()
    {
      // Drops the unsaved edit and its errors without raising a ProjectName notification, unlike
      // the revert branch in ProjectRename.
      ErrorsContainer.ClearErrors(() => ProjectName);
      projectName = Model.EntityName;
    }

    private void ChangeBrush(Brush brush)
    {
      using (var repo = repositoryFactory.CreateRepository())
      {
        // The brush's string array is compared element by element with the stored one. An
        // unchanged color skips the update and its change-log entry.
        var colorString = brush.ToStringArray();
        var currentColor = Model.CurrentProjectBackground;
        if (!colorString.SequenceEqual(currentColor))
        {
          Model.CurrentProjectBackground = colorString;
          repo.Update(Model);
          repo.SaveChanges("ChangeLogChangeProjectColor");
        }
      }
    }

    private string GetVersionText()
    {
      var dataModelVersion = Model.DataModelVersion;
      var dataModelVersionCurrent = componentVersions.DataModel;
      // Versions are compared by their short strings. When both short forms match, the text is
      // empty and no label shows; otherwise the label shows Model.Version.
      if (dataModelVersion.ToShortString() != dataModelVersionCurrent.ToShortString())
      {
        return $"{Resources.Resources.VersionString} {Model.Version.ToShortString()}";
      }
      return string.Empty;
    }

    private void OpenProject()
    {
      openProjectOperation = createProjectOpenOperation(Model);

      // On a match the project is opened first, then views are navigated into their regions. Only
      // the opened-project view gets the model id, and only that one is not kept alive.
      if (openProjectOperation.VersionMatches)
      {
        projectProvider.OpenProject(Model);
        navigationRequestPerformer.PerformNavigation("OpenedProject", "MiddleRegion", Model.Id, false);
        navigationRequestPerformer.PerformNavigation("CommissioningButton", "CommissioningRegion", keepAlive: true);
        navigationRequestPerformer.PerformNavigation("UndoHistoryControl", "UndoHistoryRegion", keepAlive: true);
        navigationRequestPerformer.PerformNavigation("UndoRedoButtonControl", "UndoRedoButtonControlRegion", keepAlive: true);
        navigationRequestPerformer.PerformNavigation("LastChanged", "LastChangedRegion", keepAlive: true);
        navigationRequestPerformer.PerformNavigation("MessageServiceControl", "MessageServiceRegion", keepAlive: true);
        Log.InfoFormat("Project opened [name:{0}, id:{1}]", Model.EntityName, Model.Id.Id);
      }
      else
      {
        // On a mismatch the operation handles the model first, and then the close-project
        // operation runs with a null argument.
        openProjectOperation.HandleVersionMismatch(Model);
        closeProjectOperation.Execute(null);
      }
    }

    private void ProjectRename()
    {
      // GetErrors returns what ValidateProjectName stored on the last set; any entry blocks the
      // save.
      var errorsChangedEventArgs = GetErrors(() => ProjectName);
      // Saves only when the edit is valid and actually changed. For example, renaming to the
      // current model name falls to the else branch, which only clears the errors and sends a
      // notification again.
      if (!errorsChangedEventArgs.Any() && Model.EntityName != projectName)
      {
        using (var repository = repositoryFactory.CreateRepository())
        {
          // The model is changed inside the repository scope and saved in one UpdateAndSave call.
          Model.EntityName = projectName;
          repository.UpdateAndSave(Model);
        }
      }
      else
      {
        // An invalid or unchanged edit is thrown away: its errors are cleared, the field is reset
        // to the model name and bindings are told to read it again.
        ErrorsContainer.ClearErrors(() => ProjectName);
        projectName = Model.EntityName;
        OnPropertyChanged(() => ProjectName);
      }
    }

    private void SaveLogicalName()
    {
      var errorsChangedEventArgs = GetErrors(() => ProjectLogicalName);
      // Follows the same commit rule as ProjectRename, applied to the logical name and its own
      // error set.
      if (!errorsChangedEventArgs.Any() && Model.LogicalName != logicalName)
      {
        using (var repository = repositoryFactory.CreateRepository())
        {
          Model.LogicalName = logicalName;
          repository.UpdateAndSave(Model);
        }
      }
      else
      {
        ErrorsContainer.ClearErrors(() => ProjectLogicalName);
        logicalName = Model.LogicalName;
        OnPropertyChanged(() => ProjectLogicalName);
      }
    }

    private void ValidateProjectName(string value)
    {
      // Old errors are cleared first, so SetErrors below holds only the results for this value.
      ErrorsContainer.ClearErrors(() => ProjectName);
      IList<string> errors = new List<string>();

      // The checks are independent, so one value can collect several messages. A 45-character name
      // that the validator reports as not unique gets both the not-unique and the max-length
      // error.
      if (string.IsNullOrWhiteSpace(value))
      {
        errors.Add(Resources.Resources.ProjectNameIsEmpty);
      }
      if (!ProjectNameIsUnique(value))
      {
        errors.Add(Resources.Resources.ProjectNameIsNotUnique);
      }
      // The limit is 40 characters: 40 passes and 41 fails. The null guard is needed because the
      // empty check above does not end the method.
      if (value != null && value.Length > 40)
      {
        errors.Add(Resources.Resources.ProjectNameExceedsMaxLength);
      }

      ErrorsContainer.SetErrors(() => ProjectName, errors);
    }

    private void ValidateProjectLogicalName(string value)
    {
      ErrorsContainer.ClearErrors(() => ProjectLogicalName);
      IList<string> errors = new List<string>();

      if (string.IsNullOrWhiteSpace(value))
      {
        errors.Add(Resources.Resources.ProjectValidationLogicalNameIsEmpty);
      }
      // The validator is still called when the value is null or blank, because the empty check
      // above does not return.
      if (!propertyValidator.IsLogicalNameValid(value))
      {
        errors.Add(Resources.Resources.ValidationLogicalNameIsInvalid);
      }

      ErrorsContainer.SetErrors(() => ProjectLogicalName, errors);
    }

    private bool VersionsMatch()
    {
      // Duplicate and export run only when the project's data model version equals the running
      // component's data model version.
      return Model.DataModelVersion.Equals(componentVersions.DataModel);
    }

    private Task InstallObvobexVersionDialog(Version version)
    {
      installObvobexWithVersionDialog.Title = Resources.Resources.Project_has_an_other_version_Title;
      // The content string gets the project version first and the installed Obvobex version
      // second. The returned task completes when the dialog's async show completes.
      installObvobexWithVersionDialog.Content = string.Format(Resources.Resources.Project_has_an_other_version_Content, version.ToShortString(), componentVersions.Obvobex.ToShortString());
      return installObvobexWithVersionDialog.ShowDialogAsync();
    }

    private void RefreshProjectColor(IProjectModel projectModel = null)
    {
      // The four stored strings are parsed as bytes in the order alpha, red, green, blue, as
      // Color.FromArgb takes them. For example, 255, 0, 128, 0 gives opaque green. A value outside
      // 0–255 makes byte.Parse throw on the first read.
      currentProjectBackground = new Lazy<Brush>(() =>
                                                 {
                                                   // A null Model gives a null brush instead of an
                                                   // exception.
                                                   if (Model != null)
                                                   {
                                                     return new SolidColorBrush(Color.FromArgb(byte.Parse(Model.CurrentProjectBackground[0]),
                                                                                               byte.Parse(Model.CurrentProjectBackground[1]),
                                                                                               byte.Parse(Model.CurrentProjectBackground[2]),
                                                                                               byte.Parse(Model.CurrentProjectBackground[3])));
                                                   }
                                                   return null;
                                                 });
      // The notification makes bindings read the property again, which runs the new lazy's
      // parsing.
      OnPropertyChanged(() => CurrentProjectBackground);
    }

    #endregion
  }
}
