/*
 * Serves as the WPF view model for one configured device tile. It exposes commands to pair,
 * delete, rename, unlock, update and show details of the device, and it handles drag and drop of
 * discovered devices and catalog items. Dropping a discovered device goes through a firmware check
 * and then the pair operation. Dropping a catalog item of the same type runs the update command.
 * When either succeeds, the code sets an action message and raises Notification.
 * ConnectionStateChanged copies a connection's state into ConnectionState and
 * ShowPastedLabelError. Physical device lookups go through the connection pool and device
 * resolver, and associated zones are fetched lazily and then watched through a weak symbiosis.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Capability;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.DragDropTransferObjects;
using Selsatia.Sollemex.Core.Interfaces.Discovery;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Mvvm;
using Application = System.Windows.Application;
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    /// <summary>
    /// Acts both as drop target and drag source for device transfer objects, and as host and
    /// listener for weak events, so collection observers do not keep the tile alive.
    /// </summary>
    public class SelsatiaDeviceViewModel : BindableBase, ISelsatiaDeviceViewModel, IDeviceViewModel, IViewModel, IStructureItem, IPositionable, INotifyPropertyChanged, INotifyActionPerformed, IDropTarget, IDragDropInfo, IDragSource, IWeakEventListenerHost, IWeakEventListener
    {
        #region Fields

        private readonly IStatefulConnectionPool connectionPool;
        private readonly RelayCommand deleteDeviceCommand;
        private readonly IDeviceDeleteOperation deviceDeleteOperation;
        private readonly IDevicePairOperation devicePairOperation;
        private readonly IDialogBase firmwareMismatchDialog;
        private readonly IActionMessage messageProvider;
        private readonly IDeviceModel model;
        private readonly INavigationRequestPerformer navigationRequestCreator;
        private readonly RelayCommand pairDeviceCommand;

        private readonly IDictionary<string, PropertyObserver<IDeviceModel>> propertyObservers;

        private readonly ICommand showDetailsCommand;
        private readonly RelayCommand unlockDeviceCommand;
        private readonly RelayCommand updateDeviceCommand;
        private readonly IBuildingAndDevicesViewConfiguration viewConfiguration;
        private readonly IViewController viewController;
        private readonly IZoneService zoneProvider;
        /// <summary>
        /// Stays null until AssociatedZones is first read, which then fills it and attaches the
        /// change observer.
        /// </summary>
        private IObservableCollection<IZoneModel> associatedZones;
        /// <summary>
        /// Backing store read and written only through the lambdas handed to SmartIndex.
        /// </summary>
        private string index;

        /// <summary>
        ///     Indicates whether the UI element is selected or not.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// Backing field for ShowPastedLabelError, set from ConnectionStateChanged.
        /// </summary>
        private bool showPastedLabelError;
        private SmartIndex smartIndex;
        #endregion
        /// <summary>
        /// Used by GetPhysicalDevice to look up the discovered device with the model's DeviceId.
        /// </summary>
        private IDeviceResolver deviceResolver;

        #region Public Events

        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        #endregion

        #region Public Properties

        public string ActionMessage => messageProvider.Message;

        public string BigTileContextMenu => "DeviceMenu";

        public string BigTileMenu => "DeviceMenu";

        /// <summary>
        /// A new RelayCommand is built on every read, and CanChangeTileSize returns false, so this
        /// command can never execute.
        /// </summary>
        public ICommand ChangeSizeCommand
            => new RelayCommand(param => ChangeTileSize(), param => CanChangeTileSize(), false);

        /// <summary>
        /// Returns a fresh empty list on every read, so items added to it are not kept.
        /// </summary>
        public IList Children => new List<IStructureItem>();

        public bool ClearMultiSelectionOnDrag { get; set; }

        /// <summary>
        /// Only ConnectionStateChanged sets this. CanUnlockDevice, and through it ShowWarningIcon,
        /// CanRenameDevice and ResolveWarningCommand, depend on its value.
        /// </summary>
        public Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState ConnectionState
        {
            get
            {
                return Get<Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState>();
            }

            private set
            {
                Set(value);
            }
        }

        public string ContainerControlName { get; set; }

        public InteractionRequest<DialogConfirmation> DeleteBuildingPartConfirmationRequest { get; private set; }

        public ICommand DeleteCommand => deleteDeviceCommand;

        public string DeleteString => Selsatia.Sollemex.Resources.Resources._Delete;

        public string DoubleSizeString => Selsatia.Sollemex.Resources.Resources.DoubleSizeString;

        public string DragDropMessage => Model.EntityName;

        /// <summary>
        /// Looks the resource up in the main window on every read; the result is null if the key is
        /// missing or the resource is not a DrawingBrush.
        /// </summary>
        public DrawingBrush Icon => Application.Current.MainWindow.TryFindResource("SelsatiaIconDeviceKnxADevice") as DrawingBrush;

        public IIdObject Id => model.Id;

        public bool IsDoubleTileSize => false;

        /// <summary>
        /// Indicates whether the UI element is the drag source or not.
        /// </summary>
        public bool IsDragSource { get; set; }

        public bool IsInView { get; set; }

        /// <summary>
        /// True when the model has a non-empty DeviceId; CanPairDevices, ConnectionStateChanged and
        /// GetPhysicalDevice read Model.IsPaired instead.
        /// </summary>
        public bool IsPaired => !string.IsNullOrEmpty(Model.DeviceId);

        public bool IsSelected
        {
            get { return isSelected; }

            // Raises PropertyChanged on every assignment, even when the value does not change.
            set
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public bool IsStandardTileSize => true;

        public bool IsTinyTile { get; set; }

        public bool IsTripleTileSize => false;

        public IDeviceModel Model => model;

        /// <summary>
        /// Name is read-only in practice: the getter returns the model's LogicalName, the setter
        /// throws, so bindings must be one-way; RefreshName re-raises it.
        /// </summary>
        public string Name
        {
            get
            {
                return Model.LogicalName;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        public ICommand OpenCommand { get; private set; }

        public string OpenString => Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.OpenString;

        public ICommand PairDevicesCommand => pairDeviceCommand;

        public IGhostPreviewCollection PreviewableChildren => null;

        public ICommand RenameCommand { get; private set; }

        public string RenameString => Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources._Rename;

        /// <summary>
        /// Resolving the warning is the same command as unlocking, which is only enabled while the
        /// device is not authorized.
        /// </summary>
        public ICommand ResolveWarningCommand => UnlockDeviceCommand;

        /// <summary>
        /// Always reports 0 and discards any value written.
        /// </summary>
        public double ScrollPosition
        {
            get
            {
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gives the first associated zone, or null when there are none; reading it triggers the
        /// lazy zone lookup.
        /// </summary>
        public IZoneModel SelectedSecurityArea
        {
            get
            {
                return AssociatedZones.FirstOrDefault();
            }
        }

        public ICommand ShowDetailsCommand => showDetailsCommand;

        public bool ShowPastedLabelCommon
        {
            get
            {
                // && binds tighter than ||, so the result is true either when the model is
                // unpaired or when the paired device is online and its firmware differs. Example:
                // model "2.1.0" with an online device reporting "2.2.0" gives true.
                return !IsPaired || PhysicalDeviceIsOnline() && !Model.FirmwareVersion.Equals(GetPhysicalDeviceFirmware());
            }

            // Setter ignores the value; the property is only re-raised by the Refresh handlers and
            // ConnectionStateChanged.
            set
            {
            }
        }

        public bool ShowPastedLabelError
        {
            get
            {
                return showPastedLabelError;
            }
            private set
            {
                showPastedLabelError = value;
                RaisePropertyChanged(() => ShowPastedLabelError);
            }
        }

        public Visibility ShowSecurity => viewConfiguration.ShowSecurityAreas;

        /// <summary>
        /// True exactly when ConnectionState is DeviceNotAuthorized.
        /// </summary>
        public bool ShowWarningIcon => CanUnlockDevice(null);

        /// <summary>
        /// Created on first read and reused afterwards; it reads and writes the index field through
        /// the two lambdas.
        /// </summary>
        public ISmartIndex SmartIndex => smartIndex ?? (smartIndex = new SmartIndex(() => index, value => index = value));

        public string StandardSizeString => Selsatia.Sollemex.Resources.Resources.StandardSizeString;

        public WeakEventListenerCollection SymbiontCollection { get; private set; }

        public int TileSize => 1;

        public string TinyTileContextMenu => "DeviceMenu";

        public string ToolTipString => Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.TooltipBuildingZoomMenu;

        public string TripleSizeString => Selsatia.Sollemex.Resources.Resources.TripleSizeString;

        public DrawingBrush UiType => Application.Current.MainWindow.TryFindResource("SelsatiaIconDeviceKnxADevice") as DrawingBrush;

        public ICommand UnlockDeviceCommand => unlockDeviceCommand;

        public string UnlockDeviceString => Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.UnlockDeviceString;

        /// <summary>
        /// Gets the zones associated with the location of the device.
        /// </summary>
        private IObservableCollection<IZoneModel> AssociatedZones
        {
            get
            {
                if (associatedZones == null)
                {
                    // Zones are resolved from the device model's location once; later reads reuse
                    // the same collection.
                    associatedZones = zoneProvider.GetAssociatedZonesByItsLocation<IZoneModel>(model);

                    // The observer is bound to this instance and is attached only once, because
                    // the field is non-null after the first read.
                    new WeakCollectionChangedHandlerSymbiosisFactory().Observe(associatedZones)
                        .OnChangeDo(UpdateSelectedSecurityArea)
                        .CreateSymbiosis(this);
                }

                return associatedZones;
            }
        }

        #endregion

        #region Public Methods and Operators

        // used for dragdrop
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            // Anything that is not a device transfer object is refused.
            var transferObject = operationRequest.DragItem as IDeviceTransferObject;
            if (transferObject == null)
            {
                return DragDropOperations.None;
            }

            // A discovered device gives Copy only if the pair command accepts it for this tile.
            if (transferObject.Model is IDiscoveredDeviceModel && pairDeviceCommand.CanExecute(transferObject.Model))
            {
                return DragDropOperations.Copy;
            }

            // A catalog item gives Move only when its Type equals this device's Type; every other
            // case falls through to None.
            if (transferObject.Model is IDeviceCatalogItemModel && transferObject.Model.Type == Model.Type)
            {
                return DragDropOperations.Move;
            }

            return DragDropOperations.None;
        }

        public ISerializable CreateTransferObject()
        {
            // Returns no transfer object when the tile sits in the building tile container, so
            // dragging from there carries nothing.
            if (ContainerControlName == "usercontrolbuildingtilecontainer")
            {
                return null;
            }

            return new DeviceInfoTransferObject(null, Id);
        }

        /// <summary>
        /// The constraint only asks for IDisposable, but the argument must also implement
        /// IRepository, or an ArgumentException is thrown before anything is deleted.
        /// </summary>
        public void DeleteDevice<T>(T repository) where T : IDisposable
        {
            var r = repository as IRepository;
            if (r == null)
            {
                throw new ArgumentException("Argument must be type of IRepository");
            }

            deviceDeleteOperation.Execute(r);
        }

        public void ExecuteDrop(IDragDropOperationArgs operation)
        {
            var transferObject = operation.DragItem as IDeviceTransferObject;
            // PairDevices runs only for discovered devices, and the message and notification
            // follow only when it returns true.
            if (transferObject != null && transferObject.Model is IDiscoveredDeviceModel
                && PairDevices(transferObject.Model as IDiscoveredDeviceModel))
            {
                SetActionMessage(transferObject);
                OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.PairDevice));
            }

            if (transferObject != null && transferObject.Model is IDeviceCatalogItemModel)
            {
                try
                {
                    // CanExecute is read before Execute. Execute is called either way, and the
                    // message and PairDevice notification are raised only when CanExecute was
                    // true.
                    bool hasUpdated = updateDeviceCommand.CanExecute(transferObject.Model);

                    updateDeviceCommand.Execute(transferObject.Model);

                    if (hasUpdated == true)
                    {
                        SetActionMessage(transferObject);
                        OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.PairDevice));
                    }

                }
                catch (DeviceCapabilityValidationException exception)
                {
                    // Keeps the firmware version up to its second dot for the dialog title, so
                    // "2.3.15" becomes "2.3", shown as the entity name followed by " v2.3"; a
                    // version with fewer than two dots is shown whole.
                    var firmwareVersion = exception.Device.FirmwareVersion ?? string.Empty;
                    // For an empty version, the inner IndexOf gives -1, so the search starts at 0,
                    // finds nothing, and the title ends in " v".
                    var secondDot = firmwareVersion.IndexOf('.', firmwareVersion.IndexOf('.') + 1);
                    var devicename = secondDot >= 0 ? firmwareVersion.Substring(0, secondDot) : firmwareVersion;
                    viewController.ShowDeviceNotSupportedDialog(exception.Device.EntityName + " v" + devicename, false);
                }
            }
        }

        /// <summary>
        /// Copying the delegate into a local first keeps the call from hitting null if the last
        /// handler unsubscribes between the check and the call.
        /// </summary>
        public void OnNotification(NotifyActionPerformedEventArgs e)
        {
            var eh = Notification;
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// Reports every weak event as handled without acting on it.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            return true;
        }

        public void ShowDetails(string regionName)
        {
            // Opens the device side bar view in the named region for this model's id.
            navigationRequestCreator.PerformNavigation("SelsatiaDeviceSideBarView", regionName, model.Id, true);
        }

        public override string ToString()
        {
            return Model.EntityName;
        }

        #endregion

        #region Methods

        private bool CanChangeTileSize()
        {
            return false;
        }

        private bool CanDeleteDevice()
        {
            return true;
        }

        private bool CanOpenDeviceDetail()
        {
            return true;
        }

        /// <summary>
        /// Checks if the discovered device can be paired with this device.
        /// </summary>
        private bool CanPairDevices(IDiscoveredDeviceModel discoveredDeviceModel)
        {
            // With the toggle off, the types must match and the model must be unpaired; with it
            // on, only being unpaired matters.
            if (!FeatureToggle.Instance["AllowPairDevicesOfNotEqualDeviceType"])
            {
                return discoveredDeviceModel.Type.Equals(Model.Type) && !Model.IsPaired;
            }
            return !Model.IsPaired;
        }

        private bool CanRenameDevice(object obj)
        {
            // Rename is blocked exactly while the device is in the DeviceNotAuthorized state.
            return !CanUnlockDevice(obj);
        }

        private bool CanUnlockDevice(object obj)
        {
            return ConnectionState == Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState.DeviceNotAuthorized;
        }

        private bool CanUpdateDevice(IDeviceUpdateOperation deviceUpdateOperation, object param)
        {
            // Update is allowed when the operation gives no reason (null or empty); a parameter
            // that is not a catalog item is passed on as null.
            return string.IsNullOrEmpty(deviceUpdateOperation.CannotUpdateReason(model, param as IDeviceCatalogItemModel));
        }

        private void ChangeTileSize()
        {
        }

        private void ConnectionStateChanged(IStatefulDeviceConnection statefulDeviceConnection)
        {
            // An unpaired model is always shown as Disconnected without the error label, and in
            // this branch the warning properties are not re-raised.
            if (!Model.IsPaired)
            {
                ShowPastedLabelError = false;
                ConnectionState = Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState.Disconnected;
            }
            else
            {
                ConnectionState = statefulDeviceConnection.State;
                // Duplicated and Unreachable show the error label, the four listed live states
                // hide it, and any other state leaves it as it was.
                switch (statefulDeviceConnection.State)
                {
                    case Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState.Connected:
                    case Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState.Connecting:
                    case Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState.DeviceNotAuthorized:
                    case Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState.Disconnecting:
                        ShowPastedLabelError = false;
                        break;
                    case Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState.DeviceDuplicated:
                    case Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState.Unreachable:
                        ShowPastedLabelError = true;
                        break;
                }

                // Both properties are computed, not stored, so they must be re-raised by hand
                // after the state changes.
                RaisePropertyChanged(() => ShowWarningIcon);
                RaisePropertyChanged(() => ShowPastedLabelCommon);
            }
        }

        private void DeleteDevice()
        {
            bool confirmationResult = false;
            // Defaults to unpairing when the pairing is not commissioned and no option is offered.
            bool deleteOptionExecuteUnpair = true;
            var confirmation = new DialogConfirmation
            {
                Title = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeleteDeviceConfirmationText,
                DeclineButtonText = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeleteDeviceDeclineText,
                ConfirmButtonText = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeleteDeviceConfirmationText
            };
            // The two options appear only for a commissioned pairing; their Value says whether
            // deletion also unpairs.
            if (devicePairOperation.IsPairingCommissioned(model))
            {
                confirmation.Content = string.Format(Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeleteDeviceWhenDeviceIsCommissionedMessage, Name);
                confirmation.Options = new List<DialogConfirmationOption>
                    {
                        new DialogConfirmationOption {Value = true, Name=Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeleteDeviceOptionWithUnpairName, Text=Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeleteDeviceOptionWithUnpairText },
                        new DialogConfirmationOption {Value = false, Name=Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeleteDeviceOptionWithoutUnpairName, Text=Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeleteDeviceOptionWithoutUnpairText}
                    };
            }
            else
            {
                confirmation.Content = string.Format(Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeleteDeviceMessage, Name);
            }

            // confirmationResult is read right after Raise returns, so only a callback that runs
            // before Raise returns can lead to a deletion.
            DeleteBuildingPartConfirmationRequest.Raise(confirmation, cb =>
            {
                confirmationResult = cb.Confirmed;
                if (devicePairOperation.IsPairingCommissioned(model))
                {
                    // The choice is found by comparing option names with the resource text, and
                    // that option's Value becomes the unpair flag.
                    deleteOptionExecuteUnpair = cb.Options.FirstOrDefault(me =>
                       me.Name.Equals(Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources.DeleteDeviceOptionWithUnpairName)).Value;
                }
            });
            if (confirmationResult)
            {
                // Passes the unpair flag, unlike the public overload, which passes a repository.
                deviceDeleteOperation.Execute(deleteOptionExecuteUnpair);
            }
        }

        private void OpenFirmwareDialog(MessageDialogCommand obj)
        {
            // The parameter is not used; the mismatch dialog is closed before the firmware update
            // view is opened.
            firmwareMismatchDialog.Close(null);

            viewController.ShowFirmwareUpdate();
        }

        private bool PairDevices(IDiscoveredDeviceModel discoveredDeviceModel)
        {
            try
            {
                // Either side starting with "1.0" counts as a mismatch. For example, a model at
                // "1.0.3" paired with a device at "2.1.0" throws here and is caught below.
                if (Model.FirmwareVersion.StartsWith("1.0") || discoveredDeviceModel.FirmwareVersion.StartsWith("1.0"))
                {
                    throw new FirmwareMismatchException(Model.FirmwareVersion, discoveredDeviceModel.FirmwareVersion);
                }

                // Pairing counts as successful when the operation returns any non-null result.
                var pairingResult = devicePairOperation.Pair(model, discoveredDeviceModel);

                return pairingResult != null;
            }
            catch (FirmwareMismatchException)
            {
                // The title names the discovered device's MAC. ShowDialogAsync is not awaited, so
                // false is returned while the dialog is still open.
                firmwareMismatchDialog.Title = string.Format(Selsatia.Sollemex.Resources.Resources.FirmwareIncompatibleTitle, $"(MAC {discoveredDeviceModel.MacAddress})");

                firmwareMismatchDialog.ShowDialogAsync();

                return false;
            }
        }

        private void SetActionMessage(ITransferObject template)
        {
            // The provider builds the message from the dropped object and this tile, and the
            // change is raised only when a message exists.
            messageProvider.SetMessage(template, this);
            if (ActionMessage != null)
            {
                RaisePropertyChanged(() => ActionMessage);
            }
        }

        private void UnlockDevice(object obj)
        {
            // Asks the pooled connection for this DeviceId to check authorization again.
            connectionPool.GetConnection(model.DeviceId).CheckAuthorization();
        }

        private void UpdateDevice(IDeviceUpdateOperation deviceUpdateOperation, object catalogItem)
        {
            // The cursor object is disposed when Update returns or throws.
            using (MouseCursor.Create(null))
            {
                deviceUpdateOperation.Update(model, catalogItem as IDeviceCatalogItemModel);
            }
        }

        private void UpdateSelectedSecurityArea(NotifyCollectionChangedEventArgs obj)
        {
            // Re-raises only when zones exist, so a collection emptied to zero items does not
            // update the binding.
            if (AssociatedZones.Any())
            {
                RaisePropertyChanged(() => SelectedSecurityArea);
            }
        }

        /// <summary>
        /// Gets the firmware of the physical device.
        /// </summary>
        /// <returns>The firmware version as string.</returns>
        private string GetPhysicalDeviceFirmware()
        {
            // Returns an empty string when no physical device is found, so a paired but offline
            // device compares as unequal to the model's firmware.
            IDiscoveredDeviceModel physicalDevice = GetPhysicalDevice();
            if (physicalDevice != null)
            {
                return physicalDevice.FirmwareVersion;
            }
            return string.Empty;
        }

        private IDiscoveredDeviceModel GetPhysicalDevice()
        {
            // Only Connected, DeviceNotAuthorized and Connecting count as reachable; every other
            // state, or an unpaired model, gives null without asking the resolver.
            if (Model.IsPaired)
            {
                var connection = connectionPool.GetConnection(Model.DeviceId);
                if (connection.State == Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState.Connected
                    || connection.State == Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState.DeviceNotAuthorized
                    || connection.State == Selsatia.Sollemex.Core.Contracts.GdsApi.ConnectionState.Connecting)
                {
                    return deviceResolver.GetDiscoveredDeviceById(Model.DeviceId);
                }
            }

            return null;
        }

        /// <summary>
        /// Checks if the model is paired and the physical device is online.
        /// </summary>
        /// <returns>True is device is paired and online.</returns>
        private bool PhysicalDeviceIsOnline()
        {
            return GetPhysicalDevice() != null;
        }

        #endregion
        #region Relays
        /// <summary>
        /// The relays turn the command's object parameter into the typed argument through as, so a
        /// mismatched parameter arrives as null. The pair result is discarded here, so pairing
        /// through the command raises no notification, unlike a drop.
        /// </summary>
        private void ExecutePairDevices(object param)
        { PairDevices(param as IDiscoveredDeviceModel); }
        private bool CanExecutePairDevices(object param)
        { return CanPairDevices(param as IDiscoveredDeviceModel); }

        private void ExecuteDeleteDevice(object param)
        { DeleteDevice(); }
        private bool CanExecuteDeleteDevice(object param)
        { return CanDeleteDevice(); }

        private void ExecuteShowDetails(object regionName)
        { ShowDetails(regionName as string); }
        /// <summary>
        /// Details can always be shown; the region name is passed through as a string, or null.
        /// </summary>
        private static bool CanExecuteShowDetails(object regionName)
        { return true; }

        /// <summary>
        /// These handlers ignore their argument and only re-raise computed properties so bindings
        /// re-read them.
        /// </summary>
        private void RefreshShowPastedLabelError(IStatefulDeviceConnection ignore)
        {
            RaisePropertyChanged(() => ShowPastedLabelError);
        }
        private void RefreshShowPastedLabelCommon(IDeviceModel ignore)
        {
            RaisePropertyChanged(() => ShowPastedLabelCommon);
        }
        private void RefreshName(IDeviceModel ignore)
        {
            RaisePropertyChanged(() => Name);
        }
        private bool CanExecuteOpen(object parameter)
        { return CanOpenDeviceDetail(); }
        /// <summary>
        /// Does the same as RefreshShowPastedLabelCommon.
        /// </summary>
        private void RefreshShowPastedLabelCommonOnModelChange(IDeviceModel ignore)
        {
            RaisePropertyChanged(() => ShowPastedLabelCommon);
        }
        #endregion
    }
}
