using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.DragDropTransferObjects;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Core.Discovery
{
    /// <summary>
    /// Will be shown in discoveryview.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001", Justification = "Set for legacy code")]
    public abstract class DiscoveredDeviceViewModelBase : NotifyBindableBase
    {
        private readonly IProductInformationService informationService;
        private readonly IVisualizationIconResolver visualizationIconResolver;

        protected DiscoveredDeviceViewModelBase(IDiscoveredDeviceModel model, IProductInformationService productInformationService,
            IStatefulConnectionPool connectionPool, IVisualizationIconResolver visualizationIconResolver)
        {
            informationService = productInformationService;
            Model = model;
            this.visualizationIconResolver = visualizationIconResolver;
            // The connection is looked up once by Uid and kept for the whole life of this view
            // model; all state, icon and command logic reads it.
            DeviceConnection = connectionPool.GetConnection(model.Uid);
            // CanUnlockDevice always returns true, so the command is always enabled and the
            // warning icon always shown.
            ResolveWarningCommand = new RelayCommand(_ => LockOrUnlockDevice(), CanUnlockDevice);
            // The observers are registered against this instance; each change runs the generic
            // handler first, then the derived-class hook.
            PropertyObserverFactory.CreateStatic(DeviceConnection, () => DeviceConnection.State, connection =>
            {
                HandleGenericConnectionStateChanged(connection);
                HandleConnetionStateChanged(connection);
            }).Register(this);
            PropertyObserverFactory.CreateStatic(Model, () => Model.FirmwareVersion, discoveredModel =>
            {
                HandleGenericFirmwareVersionChanged(discoveredModel);
                HandleFirmwareVersionChanged(discoveredModel);
            }).Register(this);
            // EntityName only forwards the model value, so it is re-raised whenever the model's
            // name changes.
            PropertyObserverFactory.CreateStatic(Model, () => Model.EntityName, _ => OnPropertyChanged(() => EntityName))
                .Register(this);

            // Observers only fire on later changes, so the generic handlers are run once here to
            // fill the state text, warning icon and product information. The derived hooks are not
            // called here; subclasses call them from their own constructors.
            HandleGenericConnectionStateChanged(DeviceConnection);
            HandleGenericFirmwareVersionChanged(model);
            // The icon is fixed from the device type at construction and is not refreshed if the
            // type changes.
            IconResource = DeviceIconReceiver.GetDeviceIconResource(Model.Type);
        }

        /// <summary>
        /// Gets the tooltip text shown when the device can't be added to the current selection.
        /// </summary>
        public string CantAddText => Resources.Resources.ToolTipCantAddToCurrentSelection;

        public string EntityName => Model.EntityName;

        /// <summary>
        /// Gets the header for the attribute DevideId.
        /// </summary>
        [DescriptionFor("DeviceId")]
        public string DescriptionDeviceId => Resources.Resources.DiscoveredDeviceFieldDescriptionDeviceId;

        /// <summary>
        /// Gets the header for the attribute FirmwareVersion.
        /// </summary>
        [DescriptionFor("FirmwareVersion")]
        public string DescriptionFirmwareVersion => Resources.Resources.DiscoveredDeviceFieldDecsriptionFirmwareVersion;

        /// <summary>
        /// Gets the header for the attribute IpAdress.
        /// </summary>
        [DescriptionFor("IpAddress")]
        public string DescriptionIpAddress => Resources.Resources.DiscoveredDeviceFieldDecsriptionIpAddress;

        /// <summary>
        /// Gets the header for the attribute LogicalDeviceName.
        /// </summary>
        [DescriptionFor("LogicalDeviceName")]
        public string DescriptionLogicalDeviceName => Resources.Resources.DiscoveredDeviceFieldDescriptionLogicalDeviceName;

        /// <summary>
        /// Gets the header for the attribute MacAdress.
        /// </summary>
        [DescriptionFor("MacAddress")]
        public string DescriptionMacAddress => Resources.Resources.DiscoveredDeviceFieldDecsriptionMacAddress;

        /// <summary>
        /// Gets the header for the attribute ProductName.
        /// </summary>
        [DescriptionFor("ProductName")]
        public string DescriptionProductName => Resources.Resources.DiscoveredDeviceFieldDecsriptionProductName;

        /// <summary>
        /// Gets the header for the attribute Type.
        /// </summary>
        [DescriptionFor("Type")]
        public string DescriptionType => Resources.Resources.DiscoveredDeviceFieldDecsriptionType;

        /// <summary>
        /// Gets the description of the DeviceInformation.
        /// </summary>
        [DescriptionFor("DeviceInformation")]
        public string DeviceInformation => Resources.Resources.DiscoveredDeviceViewModelTitle;

        /// <summary>
        /// Gets the header for this device state.
        /// </summary>
        [DescriptionFor("State")]
        public string DescriptionDeviceState => Resources.Resources.DiscoveredDeviceDeviceStateText;

        /// <summary>
        /// Gets the text which should be showed when drag this vm.
        /// </summary>
        public string DragDropMessage => Model.ModelName;

        /// <summary>
        /// Gets or sets the localized message of unauthorized state.
        /// </summary>
        public string LocalizedDeviceState
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether the warning icon needs to be showed.
        /// </summary>
        public bool ShowWarningIcon => CanUnlockDevice(null);

        /// <summary>
        /// Gets the fw version.
        /// </summary>
        public string FirmwareVersionShort => Model.FirmwareVersion.ToThreeSegmentsVersionString();

        /// <summary>
        /// Gets or sets a value indicating whether this node in the UX is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets the image for the warning icon located on device node.
        /// </summary>
        public DrawingBrush WarningIcon
        {
            get => Get<DrawingBrush>();
            private set => Set(value);
        }

        public virtual bool IsVisible => true;

        public virtual bool IsUnusable => false;

        /// <inheritdoc />
        public IObservableCollection Children => null;

        /// <summary>
        /// Gets the icon resource name.
        /// </summary>
        public string IconResource { get; private set; }

        /// <summary>
        /// Gets the model of the device.
        /// </summary>
        public IDiscoveredDeviceModel Model { get; }

        /// <summary>
        /// Gets the command for the warning icon in teh device node.
        /// </summary>
        public ICommand ResolveWarningCommand { get; }

        /// <summary>
        /// Gets the connection status of <see cref="Model"/>.
        /// </summary>
        public ConnectionState ConnectionState => DeviceConnection.State;

        /// <inheritdoc />
        /// <remarks>
        /// Mainly used for checking tag filter.
        /// </remarks>
        public System.Collections.Generic.IEnumerable<string> Tags { get => Get<System.Collections.Generic.IEnumerable<string>>(); set => Set(value); }

        /// <inheritdoc/>
        public override string ToString() => Model.EntityName;

        public virtual ITransferObject CreateTransferObject() => new DiscoveredDeviceTransferObject(Model.Uid);

        protected IStatefulDeviceConnection DeviceConnection { get; }

        /// <summary>
        /// The argument is ignored; the method returns true for any input, including null.
        /// </summary>
        protected bool CanUnlockDevice(object obj) => true;

        /// <summary>
        /// Try connecting with the stored logon data or disconnect to release the device.
        /// </summary>
        protected virtual void LockOrUnlockDevice()
        {
            // An unauthorized connection is retried with the stored logon data; any other state
            // disconnects to release the device.
            if (DeviceConnection.IsUnauthorized)
            {
                DeviceConnection.CheckAuthorizationAsync();
            }
            else
            {
                DeviceConnection.Disconnect();
            }
        }

        /// <summary>
        /// Handles a change of the firmware version of the discovered device.
        /// </summary>
        /// <param name="discoveredModel">The discovered device model.</param>
        protected abstract void HandleFirmwareVersionChanged(IDiscoveredDeviceModel discoveredModel);

        /// <summary>
        /// Handles a change of the connection state of the device.
        /// </summary>
        /// <param name="connection">The connection of the device.</param>
        protected abstract void HandleConnetionStateChanged(IStatefulDeviceConnection connection);

        private void HandleGenericConnectionStateChanged(IStatefulDeviceConnection connection)
        {
            // The ConnectionState notification is dispatched at Background priority, so state
            // changes from other threads reach the UI through the dispatcher. The remaining lines
            // run directly on the calling thread.
            Selsatia.Sollemex.Universal.Helper.Dispatch.Action(() => OnPropertyChanged(() => ConnectionState), DispatcherPriority.Background, true);
            // The localized text is copied from the connection; it is only updated when the State
            // observer fires or the constructor runs.
            LocalizedDeviceState = connection.LocalizedState;
            OnPropertyChanged(() => ShowWarningIcon);

            // Sets the icon only after the state text and warning flag have been updated.
            SetWarningIcon(connection);
        }

        private void HandleGenericFirmwareVersionChanged(IDiscoveredDeviceModel discoveredModel)
        {
            // Every firmware change triggers a product information fetch for the model, including
            // the initial one from the constructor.
            informationService.FetchProductInformation(discoveredModel);
            OnPropertyChanged(() => FirmwareVersionShort);
        }

        private void SetWarningIcon(IStatefulDeviceConnection connection)
        {
            // Only Authorizing shows the auth icon; every other state, including connected or
            // disconnected, shows the wrong-password icon.
            WarningIcon = visualizationIconResolver.GetIcon(ConnectionState.UnAuthorized == connection.State ? IconType.StateAuthIcon : IconType.StatePasswordWrongIcon);
            // Re-raised so bindings query the command again after the icon changes.
            OnPropertyChanged(() => ResolveWarningCommand);
        }
    }
}
