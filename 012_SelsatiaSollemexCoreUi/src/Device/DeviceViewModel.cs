/*
 * Presents one physical device as a tile and sidebar item. It mirrors the device's pooled
 * connection state into ConnectionState, which then drives the warning icon, the unavailable
 * marker and whether the lock/unlock and password commands can run. The constructor wires property
 * observers on the model and the view configuration, then computes the initial state once. When
 * the model's DeviceId changes, UpdateDeviceId moves the connection-state observer to the new
 * device's connection. Associated zones and the smart index wrapper are built lazily on first
 * read.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.Device
{
  public class DeviceViewModel : GenericRenamableStructureItemBase, IDeviceViewModel, IDropTarget, IDragDropInfo, IDragSource, IWeakEventListenerHost, IViewModel, INotifyPropertyChanged, IStructureItem, IPositionable, INotifyActionPerformed, ISidebarAware
  {
    private const int ProjectSettingsFirmwareTab = 2;
    private readonly IStatefulConnectionPool connectionPool;

    private readonly IActionMessage messageProvider;
    private readonly IPropertyObserverFactory propertyObserverFactory;

    private readonly IBuildingAndDevicesViewConfiguration viewConfiguration;
    private readonly IZoneService zoneProvider;
    private readonly IVisualizationIconResolver visualizationIconResolver;
    private readonly ITransferObjectFactory transferObjectFactory;
    private readonly ICurrentProjectProvider currentProjectProvider;
    private readonly INavigationHistory navigationHistory;
    private readonly INavigationRequestPerformer navigationRequestPerformer;
    private readonly IRegionManager regionManager;
    private readonly IBuildingZoomViewLeafNavigator openLeafView;
    /// <summary>
    /// Filled on first access through AssociatedZones and observed from then on so
    /// SelectedSecurityArea can be re-announced.
    /// </summary>
    private IObservableCollection<IZoneModel> associatedZones;
    /// <summary>
    /// Cached wrapper created on the first SmartIndex read.
    /// </summary>
    private SmartIndex smartIndex;
    /// <summary>
    /// DeviceId the state observer was last registered for; UpdateDeviceId compares against it to
    /// skip unchanged ids and to know whether an observer exists to dispose, and
    /// AdditionalChangeNameAction uses it to find the connection.
    /// </summary>
    private string deviceId;
    /// <summary>
    /// Watches the pooled connection's State; it is only created for a non-empty DeviceId, so it
    /// stays null for a device constructed unpaired until an id arrives.
    /// </summary>
    private PropertyObserver<IStatefulDeviceConnection> changeStatePropertyObserver;

    public DeviceViewModel(
      IPhysicalDeviceModel model,
      IActionMessage messageProvider,
      IPropertyObserverFactory propertyObserverFactory,
      INavigationRequestPerformer navigationRequestPerformer,
      InteractionRequest<DialogConfirmation> interactionRequest,
      IZoneService zoneProvider,
      IBuildingAndDevicesViewConfiguration viewConfiguration,
      IStatefulConnectionPool connectionPool,
      IFocusSelectionBuffer selectionBuffer,
      Func<string, IDevicePasswordDialogFactory> devicePasswordDialogFactoryCreator,
      IVisualizationIconResolver visualizationIconResolver,
      ITransferObjectFactory transferObjectFactory,
      ICurrentProjectProvider currentProjectProvider,
      INavigationHistory navigationHistory,
      IRegionManager regionManager,
      Func<ErrorsContainer<string>, IEntityModel, string, Action<IRepository>, IGenericRenameEntityHandler> genericRenameEntityHandlerCreator,
      IBuildingZoomViewLeafNavigator openLeafView,
      IDeviceIconReceiver deviceIconReceiver)
      : base(model, genericRenameEntityHandlerCreator)
    {
      this.transferObjectFactory = transferObjectFactory;
      this.currentProjectProvider = currentProjectProvider;
      this.navigationHistory = navigationHistory;
      this.regionManager = regionManager;
      this.openLeafView = openLeafView;
      this.navigationRequestPerformer = navigationRequestPerformer;
      this.BigTileContextMenu = "DeviceMenu";
      this.BigTileMenu = "DeviceMenu";
      this.TinyTileContextMenu = "DeviceMenu";
      this.zoneProvider = zoneProvider;
      this.viewConfiguration = viewConfiguration;
      this.connectionPool = connectionPool;
      this.visualizationIconResolver = visualizationIconResolver;
      this.Icon = this.BigIcon = deviceIconReceiver.GetDeviceIconResource(model.Type);
      this.Model = model;
      this.messageProvider = messageProvider;
      this.propertyObserverFactory = propertyObserverFactory;
      this.IsDragSource = true;
      // Execution awaits LockOrUnlockDevice and availability comes from CanLockOrUnlockDevice, so
      // the command is enabled only for paired devices that are UnAuthorized or
      // ConnectionEstablished.
      this.ResolveWarningCommand = new RelayCommand(async _ => await this.LockOrUnlockDevice(), ignore => this.CanLockOrUnlockDevice(), false);
      // The dialog factory is created on each execution with the model's current DeviceId, so a
      // device re-paired under a new id gets a dialog for that id.
      this.ChangeDevicePasswordCommand = new RelayCommand(_ => devicePasswordDialogFactoryCreator(this.Model.DeviceId).ChangePassword(), ignored => this.CanChangeDevicePassword(), false);
      this.NavigateToFirmwareSettingsCommand = new RelayCommand(ignored => this.NavigateToFirmwareSettings(), false);
      this.ShowDetailsCommand = new RelayCommand(regionName => this.ShowSidebar(regionName as string), _ => true, false);
      // Renaming here only stores the model id in the selection buffer; CanRenameDevice always
      // allows it.
      this.RenameCommand = new RelayCommand(_ => selectionBuffer.Id = ((IServiceObject) this.Model).Id, new Predicate<object>(this.CanRenameDevice), false);
      this.OpenCommand = new RelayCommand(_ => this.ShowLeafContent(false), new Predicate<object>(this.openLeafView.CanShowLeafContent), true);
      // Never executable: its can-execute predicate always returns false and its body does
      // nothing.
      this.CreateCommand = new RelayCommand(ignore => { }, param => false, false);
      this.DeleteBuildingPartConfirmationRequest = interactionRequest;
      // Unpaired devices get no state observer here; one is registered later by UpdateDeviceId
      // once a DeviceId is set.
      if (!model.DeviceId.IsEmpty())
        this.changeStatePropertyObserver = this.RegisterForStateChanges();
      propertyObserverFactory.Create(this.Model, () => this.Model.SmartIndex, _ => this.RaisePropertyChanged<ISmartIndex>((Expression<Func<ISmartIndex>>) (() => this.SmartIndex), new Action<string>(this.RaisePropertyChanged))).Register(this);
      // DeviceId is observed twice: this observer moves the state observer to the new connection,
      // and the one registered two lines below recomputes ConnectionState from the new id's
      // connection.
      propertyObserverFactory.Create(this.Model, () => this.Model.DeviceId, ignore => this.UpdateDeviceId()).Register(this);
      propertyObserverFactory.Create(this.Model, () => this.Model.EntityName, ignore => this.RaisePropertyChanged<string>((Expression<Func<string>>) (() => this.Name), new Action<string>(this.RaisePropertyChanged))).Register(this);
      propertyObserverFactory.Create(this.Model, () => this.Model.DeviceId, _ => this.ConnectionStateChanged(this.connectionPool.GetConnection(model.DeviceId))).Register(this);
      // Re-announces ShowSecurity whenever the view configuration toggles ShowSecurityAreas, since
      // that property is computed on every read.
      propertyObserverFactory.Create(this.viewConfiguration, () => (object) this.viewConfiguration.ShowSecurityAreas, viewConfig => this.RaisePropertyChanged<Visibility>((Expression<Func<Visibility>>) (() => this.ShowSecurity), new Action<string>(this.RaisePropertyChanged))).Register((IWeakEventListenerHost) this);
      // Observers react only to later changes, so the starting state is read from the pool
      // explicitly.
      this.ConnectionStateChanged(this.connectionPool.GetConnection(model.DeviceId));
      this.deviceId = this.Model.DeviceId;
    }

    public ICommand CreateCommand { get; }

    public ICommand ChangeDevicePasswordCommand { get; }

    public ICommand NavigateToFirmwareSettingsCommand { get; }

    public string Icon { get; }

    public string BigIcon { get; }

    /// <summary>
    /// The text is held by messageProvider rather than this view model; the setter stores it there
    /// first and then raises the notification.
    /// </summary>
    public string ActionMessage
    {
      get => this.messageProvider.Message;
      set
      {
        this.messageProvider.Message = value;
        this.RaisePropertyChanged(nameof (ActionMessage));
      }
    }

    public ConnectionState ConnectionState
    {
      get => this.Get<ConnectionState>(nameof (ConnectionState));
      private set => this.Set(value, nameof (ConnectionState));
    }

    /// <summary>Requests the Confirmation for deleting the specific Object.</summary>
    public InteractionRequest<DialogConfirmation> DeleteBuildingPartConfirmationRequest { get; }

    public string DragDropMessage => this.Model.EntityName;

    public IIdObject Id => ((IServiceObject) this.Model).Id;

    public IPhysicalDeviceModel Model { get; }

    /// <summary>
    /// First associated zone whose SubType is SecurityArea, or null if none; reading it triggers
    /// the lazy zone load.
    /// </summary>
    public IZoneModel SelectedSecurityArea => this.AssociatedZones.FirstOrDefault<IZoneModel>(az => az.SubType.Equals((object) TypedElementSubTypeEnum.SecurityArea));

    public bool ShowTileMarker => false;

    public bool ShowTileUnavailableMarker
    {
      get
      {
        // An unpaired device never shows the unavailable marker, even though its state is forced
        // to Offline.
        if (!this.IsPaired)
          return false;
        return this.ConnectionState.Equals((object) ConnectionState.Offline) || this.ConnectionState.Equals((object) ConnectionState.Timeout);
      }
    }

    /// <summary>
    /// Visible only when the configuration shows security areas and the device's system type is
    /// Alarm; otherwise Collapsed.
    /// </summary>
    public Visibility ShowSecurity => this.viewConfiguration.ShowSecurityAreas && ((IDeviceInfo) this.Model).SystemType.Equals((object) SystemTypeEnum.Alarm) ? Visibility.Visible : Visibility.Collapsed;

    /// <summary>Gets a value indicating whether to a warning icon or not.</summary>
    /// <value>Indicates whether the warning icon should be displayed or not.</value>
    public bool ShowWarningIcon => this.IsPaired && this.ConnectionState != ConnectionState.Offline;

    public int ColorCode => 2;

    /// <summary>Gets the resolved warning icon.</summary>
    /// <value>The warning icon.</value>
    public System.Windows.Media.DrawingBrush WarningIcon
    {
      get => this.Get<System.Windows.Media.DrawingBrush>(nameof (WarningIcon));
      private set => this.Set<System.Windows.Media.DrawingBrush>(value, nameof (WarningIcon));
    }

    /// <summary>
    /// The wrapper reads and writes IOrderedModel.SmartIndex on the model through delegates, so it
    /// always reflects the model's current value; the observer in the constructor re-announces
    /// SmartIndex when the model's value changes.
    /// </summary>
    public ISmartIndex SmartIndex => (ISmartIndex) (this.smartIndex ?? (this.smartIndex = new SmartIndex((Func<string>) (() => ((IOrderedModel) this.Model).SmartIndex), (Action<string>) (newValue => ((IOrderedModel) this.Model).SmartIndex = newValue))));

    public string UnlockDeviceString => Resources.Resources.UnlockDeviceString;

    public string ChangeDevicePasswordString => Resources.Resources.ChangeDevicePasswordContextMenu;

    public string NavigateToFirmwareSettingsString => Resources.Resources.DeviceCatalogNavigateToFirmwareSettings;

    private IObservableCollection<IZoneModel> AssociatedZones
    {
      get
      {
        if (this.associatedZones == null)
        {
          // Zones are looked up by the device's location in the zone service; the change observer
          // is attached only on this first load, so it is registered once.
          this.associatedZones = this.zoneProvider.GetAssociatedZonesByItsLocation<IZoneModel>((IServiceObject) this.Model);
          new CollectionObserverFactory().Observe(this.associatedZones).OnChangeDo(new Action<NotifyCollectionChangedEventArgs>(this.UpdateSelectedSecurityArea)).Register(this);
        }
        return this.associatedZones;
      }
    }

    /// <summary>
    /// A null or empty DeviceId means the device is not paired.
    /// </summary>
    private bool IsPaired => !string.IsNullOrEmpty(this.Model.DeviceId);

    /// <summary>
    /// Returns null when the model is not of type T.
    /// </summary>
    public T GetModel<T>() where T : class => (object) this.Model as T;

    public void ShowLeafContent(bool withoutBreadCrumb = false) => this.openLeafView.Execute("DeviceNavigationView", this.Id, withoutBreadCrumb);

    /// <summary>
    /// Devices never accept drops.
    /// </summary>
    public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest) => DragDropOperations.None;

    /// <summary>
    /// Dragging out is disabled while the tile sits in the building tile container; elsewhere the
    /// model is wrapped with the runtime type name of this view model.
    /// </summary>
    public ITransferObject CreateTransferObject() => this.ContainerControlName == "usercontrolbuildingtilecontainer" ? (ITransferObject) null : this.transferObjectFactory.Create((IServiceObject) this.Model, this.GetType().Name);

    public override string ToString() => this.Model.EntityName;

    /// <summary>
    /// After a rename, pushes the new entity name to the device connection recorded for deviceId;
    /// nothing happens if there is no pool or no connection.
    /// </summary>
    protected override void AdditionalChangeNameAction(IRepository repository)
    {
      IStatefulDeviceConnection connection = this.connectionPool?.GetConnection(this.deviceId);
      if (connection == null)
        return;
      connection.SetDeviceEntityName(this.Model.EntityName);
    }

    /// <summary>
    /// The command parameter names the target region; a non-string parameter becomes null.
    /// </summary>
    private void ShowSidebar(string regionName)
    {
      // Any existing device sidebar region is removed first so the navigation below shows a fresh
      // sidebar.
      IRegionCollection regions1 = this.regionManager?.Regions;
      if (regions1 != null)
        regions1.Remove("DeviceSidebarModuleContainer");
      // SyriTro projects also drop the slot table sidebar region and navigate to their own sidebar
      // view; other projects use the Selsatia sidebar view.
      if (this.currentProjectProvider.GetCurrentOpenedProject().SyriTro)
      {
        IRegionCollection regions2 = this.regionManager?.Regions;
        if (regions2 != null)
          regions2.Remove("SlotTableDeviceSidebarRegion");
        this.navigationRequestPerformer.PerformNavigation(ViewNames.SyriTroDeviceSideBarView, regionName, ((IServiceObject) this.Model).Id, true);
      }
      else
        this.navigationRequestPerformer.PerformNavigation("SelsatiaDeviceSideBarView", regionName, ((IServiceObject) this.Model).Id, true);
    }

    private bool CanRenameDevice(object obj) => true;

    /// <summary>
    /// A password can be changed only while the connection is UnAuthorized or
    /// ConnectionEstablished; an unpaired device is Offline, so this is false for it.
    /// </summary>
    private bool CanChangeDevicePassword() => this.ConnectionState == ConnectionState.UnAuthorized || this.ConnectionState == ConnectionState.ConnectionEstablished;

    private void ConnectionStateChanged(IStatefulDeviceConnection statefulDeviceConnection)
    {
      // An unpaired device is always shown as Offline, whatever state the pooled connection
      // reports.
      this.ConnectionState = this.IsPaired ? statefulDeviceConnection.State : ConnectionState.Offline;
      // Both derived flags are re-announced for paired and unpaired devices because they depend on
      // ConnectionState and IsPaired. For example, a paired device in Timeout shows the warning
      // icon and the unavailable marker, gets the no-connection icon, and cannot run the lock
      // command.
      this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.ShowWarningIcon), new Action<string>(this.RaisePropertyChanged));
      this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.ShowTileUnavailableMarker), new Action<string>(this.RaisePropertyChanged));
      // An unpaired device keeps whatever WarningIcon it had; ShowWarningIcon is false for it, so
      // the icon is not shown.
      if (!this.IsPaired)
        return;
      this.SetWarningIcon(statefulDeviceConnection);
    }

    private void SetWarningIcon(IStatefulDeviceConnection statefulDeviceConnection)
    {
      // UnAuthorized shows the lock icon; every other state, including ConnectionEstablished,
      // maps to the no-connection icon.
      this.WarningIcon = this.visualizationIconResolver.GetIcon(statefulDeviceConnection.State == ConnectionState.UnAuthorized ? GraphicalIcons.Lock : GraphicalIcons.NoConnection);
      // Announcing the command again lets bindings re-read it and re-query whether it can execute
      // after the state change.
      this.RaisePropertyChanged<ICommand>((Expression<Func<ICommand>>) (() => this.ResolveWarningCommand), new Action<string>(this.RaisePropertyChanged));
    }

    /// <summary>Checks the status of the device and performs the matching authorization steps.</summary>
    /// <returns>The task of authenticating or closing the connection to the device.</returns>
    private async Task LockOrUnlockDevice()
    {
      // A device awaiting authorization is asked to authorize; any other state reaching here,
      // which CanLockOrUnlockDevice limits to ConnectionEstablished, is disconnected.
      if (this.ConnectionState == ConnectionState.UnAuthorized)
        await this.connectionPool.GetConnection(this.Model.DeviceId).CheckAuthorizationAsync(true).ConfigureAwait(true);
      else
        await this.connectionPool.GetConnection(this.Model.DeviceId).DisconnectAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Only paired devices that are ConnectionEstablished or UnAuthorized can be locked or unlocked.
    /// </summary>
    private bool CanLockOrUnlockDevice() => this.IsPaired && (this.ConnectionState == ConnectionState.ConnectionEstablished || this.ConnectionState == ConnectionState.UnAuthorized);

    /// <summary>Updates the selected security area.</summary>
    /// <param name="obj">The obj.</param>
    private void UpdateSelectedSecurityArea(NotifyCollectionChangedEventArgs obj)
    {
      // The notification is raised only while at least one associated zone is a security area, so
      // removing the last such zone does not announce the change.
      if (!this.AssociatedZones.Any<IZoneModel>() || !this.AssociatedZones.Any<IZoneModel>((Func<IZoneModel, bool>) (zone => zone.SubType == TypedElementSubTypeEnum.SecurityArea)))
        return;
      this.RaisePropertyChanged<IZoneModel>((Expression<Func<IZoneModel>>) (() => this.SelectedSecurityArea), new Action<string>(this.RaisePropertyChanged));
    }

    /// <summary>
    /// The watched expression fetches the connection from the pool again on each evaluation, keyed
    /// by the model's current DeviceId; changes invoke ConnectionStateChanged.
    /// </summary>
    private PropertyObserver<IStatefulDeviceConnection> RegisterForStateChanges() => this.propertyObserverFactory.Create(this.connectionPool.GetConnection(this.Model.DeviceId), () => this.connectionPool.GetConnection(this.Model.DeviceId).State, new Action<IStatefulDeviceConnection>(this.ConnectionStateChanged));

    /// <summary>
    /// Examples: going from empty to "A1" registers an observer without disposing anything; going
    /// from "A1" to empty disposes the observer and registers none; going from "A1" to "B2"
    /// disposes the old observer and registers a new one.
    /// </summary>
    private void UpdateDeviceId()
    {
      if (this.deviceId.Equals(this.Model.DeviceId))
        return;
      if (!this.deviceId.IsEmpty())
        this.changeStatePropertyObserver.Dispose();
      if (!this.Model.DeviceId.IsEmpty())
        this.changeStatePropertyObserver = this.RegisterForStateChanges();
      // Recorded last, so the next call compares against the id now being observed.
      this.deviceId = this.Model.DeviceId;
    }

    private void NavigateToFirmwareSettings()
    {
      // Opens project settings for the current project on tab index 2, the same value as
      // ProjectSettingsFirmwareTab.
      IIdObject currentProjectId = this.currentProjectProvider.GetCurrentProjectId();
      ProjectNavigationHelper.PerformNavigationToProjectSettings(this.navigationRequestPerformer, this.navigationHistory, currentProjectId, 2);
    }
  }
}
