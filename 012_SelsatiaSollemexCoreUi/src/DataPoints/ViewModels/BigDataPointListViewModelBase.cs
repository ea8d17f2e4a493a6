/*
 * Holds the shared logic for a device's list of data points. A derived class supplies the
 * view-model collection, the clipboard format and how dropped items become data points. This base
 * wraps the collection in a filtered ListCollectionView and runs copy, paste, drop, delete and
 * live-value commands against repositories, the clipboard and a device connection pool. Selection
 * is kept in step both ways: changes to the bound selected-items collection are pushed into the
 * shared data-point context, and changes of that context are pulled back into the selection. Paste
 * and drop pass through a capability guard sized to the number of items, and create, delete, paste
 * and drop are refused while the device is being monitored online.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Globalization;
  using System.Linq;
  using System.Linq.Expressions;
  using System.Runtime.InteropServices;
  using System.Windows.Data;
  using System.Windows.Input;
  using System.Windows.Threading;

  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.DataPoints;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Core.Contracts.GdsApi;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
  using Selsatia.Sollemex.Core.Ui.Interfaces;
  using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
  using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
  using Selsatia.Sollemex.Interactivity.Behaviors;
  using Selsatia.Sollemex.Universal;
  using Selsatia.Sollemex.Universal.Collections;
  using Selsatia.Sollemex.Universal.Extensions;
  using Selsatia.Sollemex.Universal.Helper;
  using Selsatia.Sollemex.Universal.Infrastructure;
  using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
  using Selsatia.Sollemex.Universal.Model;
  using Selsatia.Sollemex.Universal.Mvvm;
  using Selsatia.Sollemex.Universal.Types;

  using Prism.Events;
  using IDeviceDataPointViewModel = Selsatia.Sollemex.Core.Contracts.DataPoints.IDeviceDataPointViewModel;
  using IDataPointProducer = Selsatia.Sollemex.Modules.KNXDataPoint.Contracts.IDataPointProducer;

  /// <summary>
  /// T is the concrete data-point view model type. Selected items that are not T are ignored by the
  /// copy, delete and selection-sync code.
  /// </summary>
  public abstract class BigDataPointListViewModelBase<T> : NotifyBindableBase, IBigDataPointListViewModelBase
    where T : IDataPointViewModel
  {
    #region Fields

    /// <summary>
    /// The four dialogs are built once in the constructor, and only when a dialog creator is
    /// passed. Otherwise they stay null.
    /// </summary>
    private readonly IDialogBase atleastOneSourceObjectNotFoundDialog;
    private readonly IDialogBase canNotAddDataPointsDialog;
    private readonly IClipboard clipboard;
    private readonly IStatefulConnectionPool connectionPool;
    /// <summary>
    /// A factory, so each paste or drop gets a fresh guard that is configured and disposed per
    /// request.
    /// </summary>
    private readonly Func<IDataPointCapabilityGuard> createDataPointCapabilityGuard;
    private readonly IDataPointProducer dataPointProducer;
    private readonly IDialogBase deleteUsedDataPointDialog;
    private readonly IDialogBase noSourceObjectFoundDialog;
    private readonly IRepositoryFactory repositoryFactory;
    private readonly IAsyncResultNotifier resultNotifier;
    /// <summary>
    /// Owns the selected-items collection that the SelectedItems property reads and writes through.
    /// </summary>
    private readonly Contracts.ISelectionProvider<T> selectedDataPointProvider;
    private readonly IDataPointContext datapointContext;
    /// <summary>
    /// Lazy, so the invalidity service is only resolved on the first delete.
    /// </summary>
    private readonly Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService;

    private ObservableCollection<T> dataPointCollection;
    private bool showBusyIndicator;
    private bool expanded;
    /// <summary>
    /// Starts empty, so FilterMethod lets every enabled item through until a filter text is set.
    /// </summary>
    private string filter = string.Empty;

    #endregion

    #region Constructors and Destructors

    protected BigDataPointListViewModelBase(
      IPhysicalDeviceModel physicalDeviceModel,
      Func<IDataPointCapabilityGuard> createDataPointCapabilityGuard,
      Contracts.ISelectionProvider<T> selectedDataPointProvider,
      IRepositoryFactory repositoryFactory,
      Func<IDialogBase> messageDialogCreator,
      IEventAggregator eventAggregator,
      IClipboard clipboard,
      IDataPointProducer dataPointProducer,
      ICurrentProjectProvider projectProvider,
      IDataPointOnlineMonitoringInformation onlineMonitoringInformation,
      IStatefulConnectionPool gdsDeviceConnectionPool,
      IAsyncResultNotifier resultNotifier,
      Contracts.ISelectionProvider<IDataPointModel> preSelectionProvider,
      IFocusSelectionBuffer selectionBuffer,
      IDataPointContext dataPointContext,
      Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService)
    {
      this.datapointContext = dataPointContext;
      this.resolveDataPointInvalidityService = resolveDataPointInvalidityService;
      this.PhysicalDevice = physicalDeviceModel;
      this.resultNotifier = resultNotifier;
      this.PreSelectionProvider = preSelectionProvider;
      this.SelectionBuffer = selectionBuffer;

      this.EventAggregator = eventAggregator;
      this.clipboard = clipboard;
      this.dataPointProducer = dataPointProducer;
      this.ProjectProvider = projectProvider;
      this.selectedDataPointProvider = selectedDataPointProvider;
      this.repositoryFactory = repositoryFactory;
      this.createDataPointCapabilityGuard = createDataPointCapabilityGuard;
      this.DataPointMonitoringInformation = onlineMonitoringInformation;
      this.connectionPool = gdsDeviceConnectionPool;

      // IsMonitoring is computed, so a change notification is raised whenever the monitoring
      // collection changes. Register(this) ties the observer to this instance.
      new CollectionObserverFactory().Observe(this.DataPointMonitoringInformation.Monitoring).OnChangeDo(
        _ => this.OnPropertyChanged(() => this.IsMonitoring)).Register(this);

      if (messageDialogCreator != null)
      {
        this.canNotAddDataPointsDialog = messageDialogCreator();
        this.canNotAddDataPointsDialog.Title = Resources.Resources.UnableToAddDataPointHeader;
        this.canNotAddDataPointsDialog.Content = Resources.Resources.MaximumAmountOfDataPointsExceededHint;
        this.canNotAddDataPointsDialog.Commands.Add(
          new MessageDialogCommand(this.canNotAddDataPointsDialog.Close, Resources.Resources.Ok, true));

        this.deleteUsedDataPointDialog = messageDialogCreator();
        this.deleteUsedDataPointDialog.Title = Resources.Resources.DataPointsAreUsedDialogTitle;
        this.deleteUsedDataPointDialog.Commands.Add(
          new MessageDialogCommand(
            this.deleteUsedDataPointDialog.Close,
            Resources.Resources.DeleteDataPoints,
            true));

        // Both commands just close the dialog. DeleteDataPointsCommandExecuted tells them apart by
        // comparing the result's label with the delete label.
        this.deleteUsedDataPointDialog.Commands.Add(
          new MessageDialogCommand(this.deleteUsedDataPointDialog.Close, Resources.Resources.Cancel, false));

        this.atleastOneSourceObjectNotFoundDialog = messageDialogCreator();
        this.atleastOneSourceObjectNotFoundDialog.Title =
          Resources.Resources.DialogTitleAtLeastOneDataPointNotFound;

        this.atleastOneSourceObjectNotFoundDialog.Content =
          Resources.Resources.DialogContentAtLeastOneDataPointNotFound;

        // The paste flow only checks for the Cancel label, so any other result counts as pasting
        // the sources that still exist.
        this.atleastOneSourceObjectNotFoundDialog.Commands.Add(
          new MessageDialogCommand(
            this.atleastOneSourceObjectNotFoundDialog.Close, Resources.Resources.PasteExisting, true));

        this.atleastOneSourceObjectNotFoundDialog.Commands.Add(
          new MessageDialogCommand(
            this.atleastOneSourceObjectNotFoundDialog.Close, Resources.Resources.Cancel, false));

        this.noSourceObjectFoundDialog = messageDialogCreator();
        this.noSourceObjectFoundDialog.Title = Resources.Resources.DialogTitleSourceDataPointsNotFound;
        this.noSourceObjectFoundDialog.Content = Resources.Resources.DialogContentSourceDataPointsNotFound;
        this.noSourceObjectFoundDialog.Commands.Add(
          new MessageDialogCommand(this.noSourceObjectFoundDialog.Close, Resources.Resources.Close, false));
      }

      // per default sohld the datapoints be expanded
      this.Expanded = true;

      // An external selection event re-applies the pre-selection at application-idle priority via
      // TrySelectSingleDataPoint.
      this.EventAggregator.GetEvent<DatapointSelectionExternalEvent>().Subscribe(this.DatapointSelectionEventHandler);

      // Whenever the context's CurrentContext changes, the visible selection is re-synced with the
      // data points held in the context.
      PropertyObserverFactory.CreateStatic(
        this.datapointContext, 
        () => this.datapointContext.CurrentContext, 
        this.HandleSelectedDatapointsChanged).Register(this);
    }
    #endregion

    #region Public Events

    public event EventHandler BeginInsert;

    public event EventHandler DeleteTemplate;

    public event EventHandler DeletionCompleted;

    #endregion
    #region Public Properties

    /// <summary>
    /// Kept in the base class's named property store. It is replaced each time
    /// DataPointViewModelCollection is assigned.
    /// </summary>
    public ListCollectionView DataPointListCollectionView
    {
      get
      {
        return this.Get<ListCollectionView>("DataPointListCollectionView");
      }

      private set
      {
        this.Set(value, "DataPointListCollectionView");
      }
    }

    public IDataPointOnlineMonitoringInformation DataPointMonitoringInformation { get; }

    /// <summary>
    /// True while this device is listed in the shared monitoring collection.
    /// </summary>
    public bool IsMonitoring
    {
      get
      {
        return this.DataPointMonitoringInformation.Monitoring.Contains(this.PhysicalDevice);
      }
    }

    public ObservableCollection<T> DataPointViewModelCollection
    {
      get
      {
        return this.dataPointCollection;
      }

      protected set
      {
        this.dataPointCollection = value;
        // The view is reset before a new one is built for the new collection, then both the view
        // and the collection raise change notifications.
        this.DataPointListCollectionView = null;
        this.SetupDataPointListCollectionView();
        this.OnPropertyChanged(() => this.DataPointViewModelCollection);
      }
    }

    public IPhysicalDeviceModel PhysicalDevice { get; protected set; }

    public object ScrollIntoViewObject { get; set; }

    public ObservableCollection<object> SelectedItems
    {
      get
      {
        return this.selectedDataPointProvider.SelectedItems;
      }

      set
      {
        this.selectedDataPointProvider.SelectedItems = value;
        this.OnPropertyChanged(() => this.SelectedItems);
      }
    }

    public bool ShowBusyIndicator
    {
      get
      {
        return this.showBusyIndicator;
      }

      set
      {
        this.showBusyIndicator = value;
        this.OnPropertyChanged(() => this.ShowBusyIndicator);
      }
    }

    public bool Expanded
    {
      get
      {
        return this.expanded;
      }

      set
      {
        this.expanded = value;
        this.OnPropertyChanged(() => this.Expanded);
      }
    }

    #endregion
    #region Properties

    /// <summary>
    /// Reads the live keyboard state, so either Ctrl key counts at the moment of the call.
    /// </summary>
    protected static bool CtrlPressed
    {
      get
      {
        return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
      }
    }

    /// <summary>
    /// The same key is used to write (copy), test (CanPasteItems) and read (paste) clipboard data,
    /// so copy and paste only match within lists that share it.
    /// </summary>
    protected abstract string ClipboardFormatString { get; }

    /// <summary>
    /// Passed to SaveChanges as the change-log entry key for deletions. Derived lists may override
    /// it.
    /// </summary>
    protected virtual string ChangeLogDeleteKey
    {
      get
      {
        return "ChangeLogDeleteDataPointSelection";
      }
    }

    protected IEventAggregator EventAggregator { get; }

    protected Contracts.ISelectionProvider<IDataPointModel> PreSelectionProvider { get; }

    protected ICurrentProjectProvider ProjectProvider { get; }

    protected IFocusSelectionBuffer SelectionBuffer { get; }
    #endregion
    #region Public Methods and Operators

    /// <summary>
    ///   Determines if the copy command can be executed.
    /// </summary>
    /// <returns>True if the command can be executed, otherwise false.</returns>
    public bool CanCopyItems()
    {
      // OfType filters by T, so a selection that holds only other objects returns false.
      return this.SelectedItems.OfType<T>().Any();
    }

    /// <summary>
    /// Determines whether this instance [can create items].
    /// </summary>
    /// <returns>True if the create command can be executed.</returns>
    public bool CanCreateItems()
    {
      return !this.IsMonitoring;
    }

    /// <summary>
    ///   Determines if the delete command can be executed.
    /// </summary>
    /// <returns>True if the command can be executed, otherwise false.</returns>
    public bool CanDeleteItems()
    {
      return this.SelectedItems.OfType<T>().Any() && !this.IsMonitoring;
    }

    /// <summary>
    /// Determines whether this instance [can paste items].
    /// </summary>
    /// <returns>True if the paste command can be executed.</returns>
    public bool CanPasteItems()
    {
      return this.clipboard.HasData(this.ClipboardFormatString) && !this.IsMonitoring;
    }


    /// <summary>
    /// Drops view models whose Id no longer resolves in a repository. Each check opens its own
    /// repository via DoesStillExist, and ToList snapshots the matches so removing them does not
    /// disturb the enumeration.
    /// </summary>
    public void CleanUpTemplates()
    {
      if (this.DataPointViewModelCollection != null)
        this.DataPointViewModelCollection.Where(i => !this.DoesStillExist(i.Id)).ToList().Foreach(
          i => this.DataPointViewModelCollection.Remove(i));
    }

    /// <summary>
    /// Executes the copy command.
    /// </summary>
    public void CopyDataPointsCommandExecuted()
    {
      // Only selected T items are turned into transfer objects. The array is stored on the
      // clipboard under ClipboardFormatString.
      var transferObjects = this.SelectedItems.OfType<T>()
        .Select(vm => vm.CreateTransferObject()).ToArray();

      try
      {
        this.clipboard.SetData(this.ClipboardFormatString, transferObjects);
      }
      catch (COMException)
      {
        // A COMException from clipboard access becomes an error info message instead of
        // propagating.
        this.EventAggregator.ShowInfoMessage(Resources.Resources.ClipboardAccessError, InfoMessageEventLevel.Error);
      }
    }

    /// <summary>
    /// Returns a new guard bound to this device and the requested count, which shows the capacity
    /// dialog when the device cannot take that many more. The caller owns it and disposes it, as
    /// the using blocks below do.
    /// </summary>
    public IDataPointCapabilityGuard CreateDataPointCapabilityGuard(int amountOfRequestedDataPointsToAdd)
    {
      var result = this.createDataPointCapabilityGuard();
      result.For(this.PhysicalDevice)
        .RequestAmountOfDataPoints(amountOfRequestedDataPointsToAdd)
        .OnCapabilityExceededShow(this.canNotAddDataPointsDialog);
      return result;
    }

    /// <summary>
    /// Executes the create command.
    /// </summary>
    public void CreateDataPointCommandExecuted()
    {
      // Creation itself is left to BeginInsert subscribers; this only signals the start.
      this.BeginInsert?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    ///   Executes the delete command.
    /// </summary>
    public void DeleteDataPointsCommandExecuted()
    {
      // Selected items that are not found in the repository are not deleted here; instead
      // DeleteTemplate is raised once for each of them.
      var dataPointsToDelete = new List<IDataPointModel>();

      using (var repository = this.repositoryFactory.CreateRepository())
      {
        foreach (var vm in this.SelectedItems.OfType<T>().ToList())
        {
          if (repository.GetById<IDataPointModel>(vm.Id) != null)
          {
            dataPointsToDelete.Add(vm.Model);
          }
          else
          {
            this.DeleteTemplate?.Invoke(this, EventArgs.Empty);
          }
        }
      }

      // The deletion is wrapped in an action so it can run either right away or after the
      // confirmation dialog.
      Action deleteDataPoints = () => this.DeleteDataPoints(dataPointsToDelete, this.ChangeLogDeleteKey);

      // Non-empty navigation information means some of the points are still referenced, so the
      // user is asked to confirm first.
      var navigationInformations = this.resolveDataPointInvalidityService.Value.GetNavigationInformation(dataPointsToDelete);

      if (navigationInformations.Any())
      {
        // The dialog text is the base message followed by one line per usage. For example, two
        // usages give the base text plus two description lines.
        this.deleteUsedDataPointDialog.Content = navigationInformations.Aggregate(
          Resources.Resources.DataPointsAreUsedDialogContent, 
          (current, navigationInformation) => current + Environment.NewLine + navigationInformation.Description);

        var openDialog = this.deleteUsedDataPointDialog.ShowDialogAsync();

        // Deletion runs only if the dialog task has already completed at this point and its chosen
        // command carries the delete label. In any other case nothing is deleted.
        if (openDialog.IsCompleted && openDialog.Result.Label.Equals(Resources.Resources.DeleteDataPoints))
        {
          deleteDataPoints();
        }
      }
      else
      {
        deleteDataPoints();
      }
    }

    public System.Threading.Tasks.Task ExecuteDrop(IDragDropOperationArgs operation)
    {
      // While monitoring, drops are ignored. All work is synchronous, so a completed task is
      // always returned.
      if (this.IsMonitoring)
      {
        return System.Threading.Tasks.Task.CompletedTask;
      }

      var serializedServiceObjects = operation.GetDragItems<ISerializedEntity>().ToList();

      // The guard is sized to the number of dragged entities. CreateDataPoints runs only when the
      // device can take them all.
      using (var guard = this.CreateDataPointCapabilityGuard(serializedServiceObjects.Count))
      {
        guard.IfValidDo(() => this.CreateDataPoints(serializedServiceObjects));
      }

      return System.Threading.Tasks.Task.CompletedTask;
    }

    /// <summary>
    /// Asks the device for the current values of the selected data points, one after the other; a
    /// failed request is reported and the others still run.
    /// </summary>
    public async System.Threading.Tasks.Task GetCurrentDatapointsValue()
    {
      foreach (IDataPointViewModel selectedItem in this.SelectedItems.OfType<IDataPointViewModel>().ToList())
      {
        // A connection for the device is taken from the pool on each iteration and awaited before
        // the next item. ConfigureAwait(false) lets the rest of the loop continue off the calling
        // thread.
        var result = await this.connectionPool.GetConnection(this.PhysicalDevice.DeviceId)
          .GetValueAsEvent(selectedItem.Urn, Selsatia.Sollemex.Core.Contracts.GdsApi.Requests.GdsApiIdentificationType.Id).ConfigureAwait(false);
        if (!result.Success)
        {
          this.resultNotifier.Notify(string.Format(CultureInfo.CurrentUICulture, Resources.Resources.DataPointGetValueError, selectedItem.Model.EntityName), InfoMessageEventLevel.Error);
        }
      }
    }

    /// <summary>
    /// When no view exists yet, the call is ignored and the filter text is not stored.
    /// </summary>
    public void FilterDatapointCollection(string collectionFilter)
    {
      if (this.DataPointListCollectionView != null)
      {
        this.filter = collectionFilter;

        // WPF's ListCollectionView refuses to change its Filter during an EditItem or AddNew
        // transaction, so an edit is cancelled first and the update is skipped while an item is
        // being added.
        if (this.DataPointListCollectionView.IsEditingItem)
        {
          this.DataPointListCollectionView.CancelEdit();
        }

        // Strange fix in order to prevent replace exception after clearing collection
        if (!this.DataPointListCollectionView.IsAddingNew)
        {
          // Reassigning Filter makes the view re-run FilterMethod on every item against the new
          // text.
          this.DataPointListCollectionView.Filter = this.FilterMethod;

          this.OnPropertyChanged(() => this.DataPointListCollectionView);
        }
      }
    }

    /// <summary>
    /// Executes the paste command.
    /// </summary>
    public void PasteDataPointsCommandExecuted()
    {
      // paste from cliboard
      var sourceObjectCopies = ModelSerializer.GetSerializedData<ISerializedEntity>(this.clipboard.GetData(this.ClipboardFormatString)).ToList();

      // Keeps only the copied ids whose objects still exist in the repository.
      List<IIdObject> availableSources = sourceObjectCopies.Select(sso => sso.Id).Where(this.DoesStillExist).ToList();

      // If none of the sources exist, a close-only dialog is shown and nothing is pasted.
      if (availableSources.Count == 0)
      {
        this.noSourceObjectFoundDialog.ShowDialogAsync();
        return;
      }

      // Partial loss asks for confirmation. For example, 3 copied entries of which 2 still exist
      // show the dialog, and choosing to paste existing copies those 2.
      if (availableSources.Count != sourceObjectCopies.Count)
      {
        var openDialog = this.atleastOneSourceObjectNotFoundDialog.ShowDialogAsync();

        if (!openDialog.IsCompleted || openDialog.Result.Label.Equals(Resources.Resources.Cancel))
        {
          return;
        }
      }

      // The guard is sized to the surviving sources only, not to all copied entries.
      using (var guard = this.CreateDataPointCapabilityGuard(availableSources.Count))
      {
        guard.IfValidDo(
          () =>
            {
              // A wait cursor is shown while the producer copies the sources onto this device.
              using (MouseCursor.Create())
              {
                this.dataPointProducer.CopyFrom(availableSources, this.PhysicalDevice);
              }
            });
      }
    }

    /// <summary>
    /// Reacts only to change notifications whose property name ends with the name
    /// PropertyNameResolver gives for MonitorValues.NewValue. Empty names and any other property
    /// return at once.
    /// </summary>
    public void SetNewGdsValue(string propertyName, IDataPointViewModel dataPointViewModel)
    {
      if (string.IsNullOrEmpty(propertyName))
      {
        return;
      }

      if (!propertyName.EndsWith(PropertyNameResolver.GetPropertyName(() => dataPointViewModel.Model.MonitorValues.NewValue)))
      {
        return;
      }

      // The view model checks write access and notifies the user itself. This method only stops
      // when access is denied.
      if (!dataPointViewModel.CheckWriteAccessAndNotify())
      {
        return;
      }

      // The write is not awaited. The continuation reads the result and posts a warning if the
      // device reports failure.
      this.connectionPool.GetConnection(this.PhysicalDevice.DeviceId).SetDataPointValueAsync(dataPointViewModel.Urn, dataPointViewModel.Model.MonitorValues.NewValue).ContinueWith(task =>
      {
        if (!task.Result.Success)
        {
          this.resultNotifier.Notify(Resources.Resources.UnableToSendDataPointValue, InfoMessageEventLevel.Warning);
        }
      });

    }

    /// <summary>
    /// Replaces the selection collection and subscribes UpdateDataPointContext to it, so later adds
    /// and removes reach the data-point context.
    /// </summary>
    public void SetSelectedItems(ObservableCollection<object> collection)
    {
      this.SelectedItems = collection;
      new CollectionObserverFactory().Observe(this.SelectedItems).OnChangeDo(this.UpdateDataPointContext).Register(this);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Disposes each view model before clearing the collection, then empties the selection and
    /// drops the view before the base disposal.
    /// </summary>
    public override void Dispose()
    {
      if (this.DataPointViewModelCollection != null)
      {
        this.DataPointViewModelCollection.ForEach(x => x.Dispose());
        this.DataPointViewModelCollection.Clear();
      }

      if (this.dataPointCollection != null)
      {
        this.dataPointCollection.Foreach(x => x.Dispose());
        this.dataPointCollection.Clear();
      }

      this.SelectedItems.Clear();
      this.DataPointListCollectionView = null;
      base.Dispose();
    }

    /// <summary>
    /// Template view models are cast back to T for removal. ToList snapshots them first so the
    /// collection can be changed.
    /// </summary>
    public void RemoveTemplates()
    {
      this.DataPointViewModelCollection.OfType<IDataPointViewModelTemplate>().ToList()
        .Foreach(d => this.DataPointViewModelCollection.Remove((T)d));
    }

    #endregion

    #region Abstract Methods

    public abstract void LoadDataContext();

    #endregion

    #region Methods

    /// <summary>
    /// Detaches the collection through the property setter before clearing it. This way the list
    /// view is rebuilt for null and no longer follows the collection being emptied.
    /// </summary>
    protected internal void Unload()
    {
      this.PhysicalDevice = null;
      var tempCollection = this.DataPointViewModelCollection;

      this.DataPointViewModelCollection = null;

      tempCollection?.Clear();
    }

    protected void AddLiveFilteringProperty(Expression<Func<object>> propertyStringFunc)
    {
      var property = PropertyNameResolver.GetPropertyName(propertyStringFunc);
      this.AddLiveFilteringProperty(property);
    }

    /// <summary>
    /// Adds a property to live filtering only once. Nothing happens while no view exists.
    /// </summary>
    protected void AddLiveFilteringProperty(string propertyString)
    {
      if ((this.DataPointListCollectionView != null) && !this.DataPointListCollectionView.LiveFilteringProperties.Contains(propertyString))
      {
        this.DataPointListCollectionView.LiveFilteringProperties.Add(propertyString);
      }
    }

    /// <summary>
    /// Returns false as soon as any entity id does not resolve to TC in one shared repository. An
    /// empty input returns true.
    /// </summary>
    protected bool AreAllObjectsOfType<TC>(IEnumerable<ISerializedEntity> multiSelectTransferObject) where TC : class, IServiceObject
    {
      using (var repository = this.repositoryFactory.CreateRepository())
      {
        if (multiSelectTransferObject.Any(
          serviceObject => repository.GetById<TC>(serviceObject.Id) == null))
        {
          return false;
        }
      }

      return true;
    }

    protected abstract void CreateDataPoints(IList<ISerializedEntity> serializedServiceObjects);

    protected abstract ObservableCollection<T> CreateDataPointViewModelCollection(IPhysicalDeviceModel device);

    /// <summary>
    /// Selection is applied synchronously on the dispatcher. With exactly one model, its Id is also
    /// put into the focus selection buffer.
    /// </summary>
    protected void SelectDataPoints(params IDataPointModel[] dataPointModels)
    {
      if (dataPointModels.Any())
      {
        Dispatch.Action(() => this.SelectManyViewModels(dataPointModels), DispatcherPriority.Normal, async: false);
      }

      if (dataPointModels.Length == 1)
      {
        this.SelectName(dataPointModels.First());
      }
    }

    protected virtual void RaiseDeletionCompleted()
    {
      this.DeletionCompleted?.Invoke(this, EventArgs.Empty);
      this.OnPropertyChanged(() => this.SelectedItems);
    }

    protected void TrySelectSingleDataPoint()
    {
      // Runs at application-idle priority, presumably so a freshly built list exists before the
      // pre-selection is applied.
      Dispatch.Action(this.SelectDatapointsFromSelectionProvider, DispatcherPriority.ApplicationIdle, true);
    }
    protected void SelectName(IDataPointModel dataPointModel)
    {
      if (dataPointModel != null)
      {
        this.SelectionBuffer.Id = dataPointModel.Id;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Clears the selection and then selects every view model whose Id matches a given model. The
    /// view model of the first model becomes ScrollIntoViewObject. Any matched entry is removed
    /// from the observed pre-selection collection, so it is consumed once applied.
    /// </summary>
    private void SelectManyViewModels(IEnumerable<IDataPointModel> dataPointModels, ObservableCollection<object> observedPreSelectionCollection = null)
    {
      this.SelectedItems.Clear();

      var all = new List<object>();
      var main = default(T);

      foreach (var dataPointModel in dataPointModels)
      {
        if (this.DataPointViewModelCollection != null)
        {
          var dataPointViewModel = this.DataPointViewModelCollection.FirstOrDefault(vm => vm.Id.Equals(dataPointModel.Id));

          if (dataPointViewModel != null)
          {
            all.Add(dataPointViewModel);

            // For example, for models A and B that both have view models, A's view model becomes
            // the scroll target and both end up selected.
            if (dataPointModel.Equals(dataPointModels.First()))
            {
              main = dataPointViewModel;
            }

            var oldPreselection = observedPreSelectionCollection?.FirstOrDefault(o => ((IDataPointModel)o).Id.Equals(dataPointViewModel.Id));

            if (oldPreselection != null)
            {
              observedPreSelectionCollection?.Remove(oldPreselection);
            }
          }
        }
      }

      // If nothing matched, the selection stays cleared and no change notification is raised.
      if (all.Any())
      {
        if (!Equals(main, default(T)))
        {
          this.ScrollIntoViewObject = main;
        }

        foreach (var item in all)
        {
          this.SelectedItems.Add(item);
        }

        this.OnPropertyChanged(() => this.SelectedItems);
      }
    }


    /// <summary>
    /// References are removed before each delete, and all deletions are committed with a single
    /// SaveChanges. The finally block raises DeletionCompleted even when the repository throws.
    /// </summary>
    private void DeleteDataPoints(IList<IDataPointModel> selectedDataPoints, string changeLogKey)
    {
      try
      {
        using (var repository = this.repositoryFactory.CreateRepository())
        {
          foreach (var selectedDataPoint in selectedDataPoints)
          {
            this.resolveDataPointInvalidityService.Value.RemoveReferences(selectedDataPoint, repository);
            repository.Delete(selectedDataPoint);
          }

          // The count is passed as a non-localized element of the change-log entry; deleting 3
          // points passes "3".
          repository.SaveChanges(changeLogKey, new LocalizationElement(selectedDataPoints.Count.ToString(CultureInfo.InvariantCulture), false));
        }
      }
      finally
      {
        this.RaiseDeletionCompleted();
      }
    }
    /// <summary>
    /// Opens and disposes a repository on every call, so callers that loop over many ids open one
    /// repository per id.
    /// </summary>
    private bool DoesStillExist(IIdObject id)
    {
      using (var repository = this.repositoryFactory.CreateRepository())
      {
        return repository.GetById<IServiceObject>(id) != null;
      }
    }

    /// <summary>
    /// Items whose parent channel is disabled are hidden. Every evaluated view model is also
    /// deselected as a side effect. An empty filter passes all other view models, and objects that
    /// are not data-point view models are rejected.
    /// </summary>
    private bool FilterMethod(object predicateObject)
    {
      var dataPointViewModel = predicateObject as IDataPointViewModel;

      if (dataPointViewModel != null)
      {
        var dataPointViewModelWithParentChannel = predicateObject as IDeviceDataPointViewModel;

        if (dataPointViewModelWithParentChannel != null && !dataPointViewModelWithParentChannel.ParentChannel.Enabled)
        {
          return false;
        }

        dataPointViewModel.IsSelected = false;

        if (string.IsNullOrEmpty(this.filter))
        {
          return true;
        }

        return dataPointViewModel.MatchesAdvanced(this.filter);

      }

      return false;
    }

    private void SelectDatapointsFromSelectionProvider()
    {
      // Reads the pre-selection and passes its live collection along, so SelectManyViewModels can
      // remove the entries it applies.
      var objects = this.PreSelectionProvider.SelectedItems.Select(selectedItem => selectedItem as IDataPointModel).ToList();

      if (objects.Any())
      {
        this.SelectManyViewModels(objects, this.PreSelectionProvider.SelectedItems);
      }
    }

    private void DatapointSelectionEventHandler(SelsatiaEventArgs obj)
    {
      this.TrySelectSingleDataPoint();
    }

    private void SetupDataPointListCollectionView()
    {
      // The default view is shared by every binding to this collection. Live filtering on
      // Model.Enabled re-filters an item when its enabled flag changes.
      var view = CollectionViewSource.GetDefaultView(this.DataPointViewModelCollection) as ListCollectionView;

      if (view != null)
      {
        view.IsLiveFiltering = true;
        view.Filter = this.FilterMethod;

        view.LiveFilteringProperties.Add(
          "Model."
          + PropertyNameResolver.GetPropertyName<IDataPointModel>(model => model.Enabled));
      }

      this.DataPointListCollectionView = view;
    }

    /// <summary>
    /// Keeps the data-point context in step with the selection. Templates are not added, a Reset
    /// empties the context, and Replace and Move are ignored.
    /// </summary>
    private void UpdateDataPointContext(NotifyCollectionChangedEventArgs obj)
    {
      switch (obj.Action)
      {
        case NotifyCollectionChangedAction.Remove:
          this.datapointContext.RemoveDataPoints(obj.OldItems.OfType<IDataPointViewModel>().Select(vm => vm.Model));
          break;
        case NotifyCollectionChangedAction.Add:
          this.datapointContext.AddDataPoints(obj.NewItems.OfType<IDataPointViewModel>().Where(d => !(d is IDataPointViewModelTemplate)).Select(vm => vm.Model));
          break;
        case NotifyCollectionChangedAction.Replace:
          break;
        case NotifyCollectionChangedAction.Move:
          break;
        case NotifyCollectionChangedAction.Reset:
          this.datapointContext.RemoveAll();
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Works in two passes: first it adds view models for context points that are not yet selected,
    /// then it removes selected T items whose Id is missing from the context. For example, a
    /// context {A, C} with selection {A, B} leaves the selection as {A, C}.
    /// </summary>
    private void HandleSelectedDatapointsChanged(IDataPointContext context)
    {
      var dataPointsToSelect = context.GetDatapoints<IDataPointModel>().ToList();

      if (this.DataPointViewModelCollection != null)
      {
        foreach (var dataPointModel in dataPointsToSelect)
        {
          var dataPointViewModel = this.DataPointViewModelCollection.FirstOrDefault(dp => dp.Id.Equals(dataPointModel.Id));

          if (dataPointViewModel != null && !this.SelectedItems.Contains(dataPointViewModel))
          {
            this.SelectedItems.Add(dataPointViewModel);
          }
        }
      }

      foreach (var item in this.SelectedItems.OfType<T>().ToList())
      {
        if (dataPointsToSelect.All(cdp => !cdp.Id.Equals(item.Id)))
        {
          this.SelectedItems.Remove(item);
        }
      }
    }
    #endregion
  }
}
