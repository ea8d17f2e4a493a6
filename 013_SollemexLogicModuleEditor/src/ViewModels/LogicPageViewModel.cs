/*
 * Wraps one LogicPageModel as a selectable, draggable tile that mirrors the model's device id,
 * active flag and tags into bindable properties and sends edits back to the model or the tag
 * controller. Observers registered in the constructor keep the two sides in step. The editingTags
 * flag stops a tag change made on one side from being echoed back by the other. Renaming goes
 * through BeginEdit and EndEdit, which hold the pending name in tempName until EndEdit sends it
 * through the validating Name setter. SaveCommand writes the model through a new repository and
 * labels the change with the last property raised.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using System.Globalization;
  using System.Linq;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Input;
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.ChangeIcon;
  using Selsatia.Sollemex.Core.Contracts.DragDrop;
  using Selsatia.Sollemex.Core.Contracts.Navigation;
  using Selsatia.Sollemex.Universal;
  using Selsatia.Sollemex.Universal.Collections;
  using Selsatia.Sollemex.Universal.Extensions;
  using Selsatia.Sollemex.Universal.Helper;
  using Selsatia.Sollemex.Universal.Infrastructure;
  using Selsatia.Sollemex.Universal.Interfaces;
  using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
  using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
  using Selsatia.Sollemex.Universal.Interfaces.Helper;
  using Selsatia.Sollemex.Universal.Logging;
  using Selsatia.Sollemex.Universal.Mvvm;
  using Selsatia.Sollemex.Universal.Types;
  using Selsatia.Sollemex.Universal.Types.DragDrop;
  using Sollemex.LogicModule.Editor.Controller;
  using Sollemex.LogicModule.Editor.Models;
  using log4net;
  using Prism.Commands;
  using Prism.Interactivity.InteractionRequest;
  using Resources = Sollemex.LogicModule.Editor.Properties.Resources;


  public class LogicPageViewModel : ViewModelBase, ILogicPageViewModel
  {
    private readonly ILogicPageManagementController logicPageManagementController;
    private readonly IUpdateController updateController;
    private readonly LogicPageModel model;
    private readonly INavigationRequestPerformer navigationRequestPerformer;
    private readonly IRepositoryFactory repositoryFactory;
    private readonly ILogicPageTagController tagController;
    private readonly INavigationHistory navigationHistory;
    private readonly ICurrentProjectProvider projectProvider;
    private bool canOpenDiagramEditor;
    private bool editingTags;
    private bool isActive;
    private bool isSelected;
    private string lastChangedProperty;
    private ISmartIndex smartIndex;
    private string tempName;
    private bool isHighlighted;

    public LogicPageViewModel(LogicPageModel model, INavigationRequestPerformer navigationRequestPerformer,
      IRepositoryFactory repositoryFactory, ILogicPageTagController tagController,
      ILogicPageManagementController logicPageManagementController, IUpdateController updateController,
      IProcess process, INavigationHistory navigationHistory, ICurrentProjectProvider projectProvider)
    {
      // The model is checked before anything else because the observers and initial copies below
      // all read from it.
      if (model == null)
      {
        throw new ArgumentNullException(nameof(model));
      }

      AddTagCommand = new DelegateCommand<string>(AddTag);
      NavigateToSelsatiaAppShop = new RelayCommand(
        param => process.Start(AppShopUrlProvider.GetUrl()));
      GoToLicenseManagementCommand = new RelayCommand(_ => GoToLicenseManagement());

      this.model = model;

      // when we are active, ensure we are not deleted
      // in this application part only
      this.model.IsDeleted = false;
      IsDeletable = true;

      // These observers forward later changes of the model's DeviceId, IsActive and Tags to the
      // matching handlers in this view model.
      PropertyObserverFactory.CreateStatic(model, () => model.DeviceId, DeviceIdChanged)
        .Register(this);
      PropertyObserverFactory.CreateStatic(model, () => model.IsActive, IsActiveChanged)
        .Register(this);
      PropertyObserverFactory.CreateStatic(model, () => model.Tags, TagsChanged)
        .Register(this);

      this.navigationRequestPerformer = navigationRequestPerformer;
      this.repositoryFactory = repositoryFactory;
      this.tagController = tagController;
      this.logicPageManagementController = logicPageManagementController;
      this.updateController = updateController;
      this.navigationHistory = navigationHistory;
      this.projectProvider = projectProvider;

      // commands
      OpenCommand = new RelayCommand(o => OpenDiagramEditor(), o => CanOpenDiagramEditor, true);
      // Can-execute asks the update controller each time whether an update is available for the
      // current model.
      UpdateLogicPageCommand = new RelayCommand(
        UpdateLogicPage, param => this.updateController.IsUpdateAvailable(Model));

      // isActive is set on the field rather than through IsActive, because the setter would write
      // the same value back into the model.
      AssociatedDeviceId = model.DeviceId;
      this.isActive = model.IsActive;

      // AvailableTags is filled once here, and later refreshes come from the tag cloud observer
      // registered at the end of the constructor.
      RefreshAvailableTags(this.tagController);

      // copy initial model properties into separate collection
      Tags = new ObservableCollection<string>(this.model.Tags);
      IsDragSource = true;

      RenameCommand = new RelayCommand(_ => { });

      // Can-execute passes only a non-empty string that differs from the model's current DeviceId.
      SaveAssociatedDeviceCommand = new RelayCommand(ExecuteSaveAssociatedDevice, CanExecuteSaveAssociatedDevice);
      SaveCommand = new RelayCommand(SaveCommandExecute);

      // listen to future events
      PropertyObserverFactory.CreateStatic(this.tagController, () => this.tagController.TagCloud, OnTagControllerChanged)
                           .Register(this);
      // This is registered after Tags is filled, so the initial copy is not sent to the tag
      // controller; later adds and removes go through OnTagsChanged.
      new CollectionObserverFactory().Observe(Tags)
                                     .OnChangeDo(OnTagsChanged)
                                     .Register(this);
    }

    public event EventHandler<NotifyActionPerformedEventArgs> Notification;

    public static string RenameHeaderText => Resources._Rename;
    public static string TinyTileMenu => "TinyTilesLogicPageContextMenu";
    public static string OpenHeaderText => Resources.OpenHeaderText;
    public static string PasteHeaderText => Resources.PasteHeaderText;
    public static string PasteWithoutDataHeaderText => Resources.PasteWithoutDataHeaderText;
    public static string IsActiveHeaderText => Resources.IsActiveHeaderText;
    public static string CopyHeaderText => Resources.CopyHeaderText;
    public static string DeleteHeaderText => Resources.DeleteHeaderText;

    /// <summary>
    /// These three commands are built with a can-execute that is always false, so they can never
    /// run.
    /// </summary>
    public ICommand CreateCommand { get; } = new RelayCommand(_ => { }, _ => false, false);
    public ICommand SaveNameCommand { get; } = new RelayCommand(_ => { }, false);
    public ICommand ShowDetailsCommand { get; } = new RelayCommand(_ => { }, _ => false, false);
    public ICommand UpdateLogicPageCommand { get; }

    #region interface ILogicPageViewModel

    public string Icon => "SelsatiaIconLogicMain";
    public string BigIcon { get; }
    public bool IsDeletable { get; }

    public object SelectedSecurityArea => null;

    public Visibility ShowSecurity => Visibility.Collapsed;

    #endregion

    public ICommand AddTagCommand { get; }

    /// <summary>
    ///   Navigates to Appshop
    /// </summary>
    public ICommand NavigateToSelsatiaAppShop { get; }

    /// <summary>
    ///   Navigates to License Management
    /// </summary>
    public ICommand GoToLicenseManagementCommand { get; }

    public string ActionMessage => string.Empty;

    public string AssociatedDeviceId
    {
      get => Get<string>();
      set => Set(value);
    }

    public IEnumerable<string> AvailableTags
    {
      get => Get<IEnumerable<string>>();
      private set => Set(value);
    }

    public string BigTileContextMenu => "TinyTilesLogicPageContextMenu";
    public string BigTileMenu => "TinyTilesLogicPageContextMenu";

    public bool CanOpenDiagramEditor
    {
      get => canOpenDiagramEditor;
      set
      {
        // OpenCommand's can-execute reads this property, so the command has to be told to query
        // again when the value actually changes.
        if (SetProperty(ref canOpenDiagramEditor, value))
        {
          OpenCommand.RaiseCanExecuteChanged();
        }
      }
    }

    public IGhostPreviewCollection Children => null;

    public bool ClearMultiSelectionOnDrag { get; set; }
    public string ContainerControlName { get; set; }

    public string DragDropMessage
    {
      get
      {
        // Manager must be set before this is read. With several logic pages selected, the text
        // shows the first and last names in selection order, for example A, B, C gives "A ... C";
        // otherwise it is this tile's own name.
        LogicPageViewModel[] logicpageViewModels = Manager.SelectedItems.OfType<LogicPageViewModel>().ToArray();

        if (logicpageViewModels.Count() > 1)
        {
          string firstLogicPageName = logicpageViewModels.First().Name;
          string lastLogicPageName = logicpageViewModels.Last().Name;
          return string.Format(CultureInfo.CurrentCulture, "{0} ... {1}", firstLogicPageName, lastLogicPageName);
        }
        else
        {
          return Name;
        }
      }
    }

    public string Error { get; private set; }
    public string HelpChapter => "main/Logikbausteine/RS-Flipflop.htm";

    public IIdObject Id => model.Id;

    public bool IsActive
    {
      get => isActive;
      set
      {
        // The model is written only on a real change, but ShowTileUnavailableMarker is raised
        // every time because it is derived from IsActive.
        if (SetProperty(ref isActive, value))
        {
          model.IsActive = value;
        }

        this.RaisePropertyChanged(() => ShowTileUnavailableMarker, RaisePropertyChanged);
      }
    }

    public bool IsDragSource { get; set; }

    public bool IsInEditMode { get; private set; }

    public bool IsSelected
    {
      get => isSelected;
      set => SetProperty(ref isSelected, value);
    }

    public LogicPageManagementViewModel Manager { get; set; }

    public LogicPageModel Model => model;

    public string Name
    {
      get => Model.Name;
      set
      {
        // Always update temp name when in edit Mode, because this value may be discarded.
        if (IsInEditMode)
        {
          tempName = value;
          return;
        }

        // Outside edit mode, a null or whitespace name is not written to the model; it only sets
        // Error.
        if (model.Name != value)
        {
          if (ValidateName(value))
          {
            model.Name = value;
          }

          // This is raised even when validation fails, so the view reads the unchanged model name
          // back and shows the error.
          this.RaisePropertyChanged(() => Name, RaisePropertyChanged);
        }
      }
    }

    public string NavigationStepId { get; set; }

    public ICommand OpenCommand { get; }
    public ICommand RenameCommand { get; }
    public ICommand PasteLogicPagesWithoutDataCommand => Manager?.PasteLogicPagesWithoutDataCommand;
    public ICommand ToggleIsActiveCommand => Manager?.ToggleIsActiveCommand;

    public InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest { get; }

    public bool IsInView { get; set; }

    public bool IsTinyTile { get; set; }

    public ICommand SaveAssociatedDeviceCommand { get; }

    public ICommand SaveCommand { get; }

    public bool ShowTileMarker => false;

    public string TileMarkerToolTipText => string.Empty;

    public bool ShowTileUnavailableMarker => !IsActive;

    /// <summary>
    /// The wrapper is created once on first access; its getter and setter delegates read and write
    /// Model.SmartIndex, and the setter also raises the change.
    /// </summary>
    public ISmartIndex SmartIndex => this.smartIndex ??= new SmartIndex(() => Model.SmartIndex, newValue =>
    {
      Model.SmartIndex = newValue;
      this.RaisePropertyChanged(() => SmartIndex, RaisePropertyChanged);
    });

    public ObservableCollection<string> Tags { get; }

    public string TinyTileContextMenu => "TinyTilesLogicPageContextMenu";
    public bool ShowWarningIcon => false;

    public bool IsHighlighted
    {
      get => isHighlighted;
      set => SetProperty(ref isHighlighted, value);
    }

    public int ColorCode => 1;
    public System.Windows.Media.DrawingBrush WarningIcon => null;
    public ICommand ResolveWarningCommand => null;
    public IChangeIconControlViewModel ChangeIconViewModel => null;

    /// <summary>
    ///   Validation functionality simulated here
    /// </summary>
    public string this[string columnName]
    {
      get
      {
        // Only "Name" triggers validation, against the pending tempName while editing; any other
        // column returns whatever Error holds from the last validation.
        if (columnName == "Name")
        {
          ValidateName(IsInEditMode ? tempName : Name);
        }

        return Error;
      }
    }

    public T GetModel<T>() where T : class
    {
      return Model as T;
    }

    public override void Dispose()
    {
      (OpenCommand as IDisposable)?.Dispose();
      base.Dispose();
    }

    public void BeginEdit()
    {
      // A second BeginEdit is ignored so that a pending edited name in tempName is not
      // overwritten.
      if (IsInEditMode)
      {
        return;
      }

      tempName = Name;
      IsInEditMode = true;
    }

    public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
    {
      return DragDropOperations.None;
    }

    public Task ExecuteDrop(IDragDropOperationArgs operation)
    {
      return Task.CompletedTask;
    }

    public void EndEdit()
    {
      // The flag must be cleared first; otherwise the Name setter would just store tempName back
      // into itself and the model would never be updated.
      IsInEditMode = false;
      Name = tempName;
    }

    public virtual void OnNotification(NotifyActionPerformedEventArgs e)
    {
      Notification?.Invoke(this, e);
    }

    public override string ToString()
    {
      return Name;
    }

    public ITransferObject CreateTransferObject()
    {
      return new SerializedServiceObject(Id, GetType().Name);
    }

    protected void RaisePropertyChanged(string propertyName)
    {
      // The name is kept so that SaveCommandExecute can describe the change; a null name from
      // TagsChanged clears it.
      this.lastChangedProperty = propertyName;
      base.RaisePropertyChanged(propertyName);
    }

    private static readonly ILog Log =
      EnUsLogManager.GetLogger(typeof(LogicPageViewModel));

    private void SaveCommandExecute(object obj)
    {
      using (IRepository repository = this.repositoryFactory.CreateRepository())
      {
        repository.Update(this.model);
        // The change key is built from the last raised property, for example "Name" gives
        // "LogicPageNameChanged", and null gives "LogicPageChanged".
        repository.SaveChanges(
          "LogicPage" + this.lastChangedProperty + "Changed",
          new LocalizationElement(Name, false));
      }
    }

    private void OnTagControllerChanged(ILogicPageTagController controller)
    {
      RefreshAvailableTags(controller);
    }

    private void TagsChanged(LogicPageModel pageModel)
    {
      // When the model's tags change from outside, Tags is rebuilt with editingTags set so that
      // OnTagsChanged does not send the Clear and Add calls back to the controller; when the
      // change came from OnTagsChanged, Tags already matches and is left alone.
      if (!editingTags)
      {
        editingTags = true;
        Tags.Clear();
        pageModel.Tags.ForEach(Tags.Add);
        editingTags = false;
      }

      // A null property name tells bindings that every property may have changed.
      RaisePropertyChanged(null);
    }

    private void IsActiveChanged(LogicPageModel pageModel)
    {
      IsActive = pageModel.IsActive;
    }

    private void DeviceIdChanged(LogicPageModel pageModel)
    {
      // If the value is unchanged, the setter is skipped and no change notification is raised.
      if (AssociatedDeviceId == pageModel.DeviceId)
      {
        return;
      }

      AssociatedDeviceId = pageModel.DeviceId;
    }

    private void AddTag(string tag)
    {
      // Duplicates are ignored; a new tag reaches the model through OnTagsChanged as a collection
      // Add.
      if (!Tags.Contains(tag))
      {
        Tags.Add(tag);
      }
    }

    private bool CanExecuteSaveAssociatedDevice(object parameter)
    {
      return !string.IsNullOrEmpty(parameter as string) && !parameter.Equals(model.DeviceId);
    }

    private void ExecuteSaveAssociatedDevice(object param)
    {
      // The controller runs on this page alone with the chosen device id, and the callback then
      // raises SmartIndex so the tile shows the new index.
      this.logicPageManagementController.RunsOn(new Collection<LogicPageViewModel> { this }, (string)param,
        delegate()
        {
          RaisePropertyChanged("SmartIndex");
        });

      IsSelected = true;
    }

    private void UpdateLogicPage(object obj)
    {
      using (IRepository repository = this.repositoryFactory.CreateRepository())
      {
        // The update is applied with an empty dictionary and then saved with UpdateAndSave inside
        // the same repository.
        this.updateController.UpdateLogicPage(repository, Model, new Dictionary<string, Tuple<string, string>>());

        repository.UpdateAndSave(Model);
      }
    }

    private void OpenDiagramEditor()
    {
      try
      {
        // A navigation failure is logged with a localized message and is not rethrown.
        navigationRequestPerformer.PerformNavigation("LogicPageSidebarView", "MiddleRegion", Id);
      }
      catch (Exception exception)
      {
        string message = string.Format(CultureInfo.CurrentUICulture, Resources.NavigationFailedOpenDiagrmEditor, exception.Message);
        Log.Error(message, exception);
      }
    }

    private void CloseDiagram()
    {
      try
      {
        // The diagram is closed by moving back to the history entry "Logic", and failures are only
        // logged.
        navigationRequestPerformer.MoveBackIntoHistoryTo("Logic");
      }
      catch (Exception exception)
      {
        string message = string.Format(CultureInfo.CurrentUICulture, Resources.NavigationFailedCloseDiagrmEditor, exception.Message);
        Log.Error(message, exception);
      }
    }

    private void RefreshAvailableTags(ILogicPageTagController controller)
    {
      // Only the tag cloud keys are offered; a null cloud gives an empty array.
      AvailableTags = controller.TagCloud?.Select(x => x.Key).ToArray() ?? new string[0];
    }

    private bool ValidateName(string name)
    {
      if (string.IsNullOrWhiteSpace(name))
      {
        // The message is looked up in the resources by the error code's name and falls back to
        // that name itself when no entry exists.
        this.Error = Properties.Resources.ResourceManager.GetString(ErrorCodes.NotEmpty.ToString()) ?? ErrorCodes.NotEmpty.ToString();
      }
      else
      {
        this.Error = null;
      }

      // Returns true only when Error was cleared, for example "  " sets Error and returns false.
      return string.IsNullOrEmpty(Error);
    }

    private void OnTagsChanged(NotifyCollectionChangedEventArgs e)
    {
      // Changes caused by TagsChanged's own rebuild are skipped here.
      if (editingTags)
      {
        return;
      }

      // Only Add and Remove are forwarded, for this model alone; Reset, Replace and Move are
      // ignored. The flag stops the resulting model Tags change from rebuilding Tags.
      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        var tags = e.NewItems.OfType<string>().ToArray();
        editingTags = true;
        tagController.AddTags(new[] { model }, tags);
        editingTags = false;
      }
      else if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        var tags = e.OldItems.OfType<string>().ToArray();
        editingTags = true;
        tagController.RemoveTags(new[] { model }, tags);
        editingTags = false;
      }
    }

    private void GoToLicenseManagement()
    {
      // The history is reset and the opened project is navigated to first, so the license manager
      // view opens on top of that project.
      this.navigationHistory.ResetHistory();

      IIdObject currentProject = this.projectProvider.GetCurrentProjectId();
      this.navigationRequestPerformer.PerformNavigation("OpenedProject", "MiddleRegion", currentProject);
      this.navigationRequestPerformer.PerformNavigation(ViewNames.LicenseManagerView, "MiddleRegion", null);
    }
  }
}
