/*
 * Presents one assigned device for binding: it mirrors the device's connection state into text, a
 * warning icon and a command, and shows the firmware version with an update note when the
 * discovered device reports a different version. The constructor takes the connection for the
 * model's DeviceId from the pool and registers observers on Connection.State and
 * Model.FirmwareVersion. It calls each handler once right away, so the values exist before any
 * change arrives. The command starts LockOrUnlockDevice and keeps its task, which GetAwaiter
 * exposes so callers can await the latest lock or unlock.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Media;

    using Contracts;
    using Contracts.Device;
    using Contracts.Discovery;
    using Contracts.GdsApi;
    using Contracts.Icons;

    using Resources;

    using Universal;
    using Universal.Extensions;
    using Universal.Helper;
    using Universal.Interfaces;
    using Universal.Mvvm;
    using Universal.Types;

    public class AssignedDeviceViewModel : NotifyBindableBase, IAssignedDeviceViewModel
    {
        private readonly IApplication application;
        private readonly IDeviceResolver deviceResolver;
        /// <summary>
        /// True only while the connection is in ConfiguringAccess or ConfiguringNoAccess;
        /// ConnectionStateChanged sets it and the command reads it as its can-execute condition.
        /// </summary>
        private bool canLockOrUnlockDevice;
        /// <summary>
        /// Task of the latest command run; each execution replaces it, and GetAwaiter awaits
        /// whichever one is current.
        /// </summary>
        private Task lockOrUnlockDeviceTask;

        public AssignedDeviceViewModel(
            IPhysicalDeviceModel model,
            IStatefulConnectionPool connectionPool,
            IApplication application,
            IDeviceResolver deviceResolver,
            IDeviceIconReceiver deviceIconReceiver)
        {
            this.application = application;
            this.deviceResolver = deviceResolver;
            this.Model = model;

            this.ResolveWarningCommand = new RelayCommand(
                _ => this.lockOrUnlockDeviceTask = this.LockOrUnlockDevice(),
                _ => this.canLockOrUnlockDevice);

            this.IconResource = deviceIconReceiver.GetDeviceIconResource(model.Type);

            this.Connection = connectionPool.GetConnection(model.DeviceId);
            PropertyObserverFactory.CreateStatic<IStatefulDeviceConnection>(
                this.Connection,
                () => this.Connection.State,
                this.ConnectionStateChanged).Register(this);
            // Applies the current state at once, which also fills LocalizedDeviceState,
            // WarningIcon, ShowWarningIcon and the firmware text.
            this.ConnectionStateChanged(this.Connection);

            PropertyObserverFactory.CreateStatic<IPhysicalDeviceModel>(
                this.Model,
                () => this.Model.FirmwareVersion,
                _ => this.SetFirmwareVersionShort()).Register(this);
            this.SetFirmwareVersionShort();
        }

        public IStatefulDeviceConnection Connection { get; private set; }

        public IPhysicalDeviceModel Model { get; }

        public string DescriptionDeviceState => Resources.ProjectDeviceDeviceStateText;

        public string DescriptionFirmwareVersion => Resources.ProjectDeviceFieldDescriptionFirmware;

        public string DescriptionDeviceId => Resources.ProjectDeviceFieldDescriptionDeviceId;

        public string DescriptionMacAddress => Resources.ProjectDeviceFieldDescriptionMacAddress;

        public string DescriptionIpAddress => Resources.ProjectDeviceFieldDescriptionIpAddress;

        public string DescriptionProductName => Resources.ProjectDeviceFieldDescriptionProductName;

        public string DescriptionName => Resources.ProjectDeviceFieldDescriptionName;

        public string Title => Resources.ProjectDeviceTooltipHeaderText;

        public bool IsVisible => true;

        public string LocalizedDeviceState
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        public string FirmwareVersionShort
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        public DrawingBrush WarningIcon
        {
            get => this.Get<DrawingBrush>();
            private set => this.Set(value);
        }

        public bool ShowWarningIcon
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        /// <summary>
        /// When offline, the offline format resource combines the connection's IpString with the
        /// configured Model.IpConfiguration.IpAddress; otherwise only the connection's IpString is
        /// shown.
        /// </summary>
        public string IpAddress =>
            this.Connection.IsOffline
                ? string.Format(Resources.IpAddressRepresentationWhenOffline, this.Connection.IpString, this.Model.IpConfiguration.IpAddress)
                : this.Connection.IpString;

        public string IconResource { get; }

        public ICommand ResolveWarningCommand { get; }

        /// <inheritdoc />
        public TaskAwaiter GetAwaiter()
            => this.lockOrUnlockDeviceTask.GetAwaiter();

        /// <summary>
        /// Stores the reported connection object in Connection before deriving the other values
        /// from it, and refreshes the firmware text last because SetFirmwareVersionShort depends on
        /// Connection.State.
        /// </summary>
        private void ConnectionStateChanged(IStatefulDeviceConnection deviceConnection)
        {
            this.Connection = deviceConnection;
            this.LocalizedDeviceState = deviceConnection.LocalizedState;
            // The closed icon marks ConfiguringNoAccess; every other state gets the open icon,
            // including states where the command is disabled.
            var iconResourceKey = deviceConnection.State == ConnectionState.ConfiguringNoAccess
                ? "SelsatiaIconFunctionsClose"
                : "SelsatiaIconFunctionsOpen";
            this.WarningIcon = this.application.TryFindResource<DrawingBrush>(iconResourceKey);
            this.canLockOrUnlockDevice = deviceConnection.State is ConnectionState.ConfiguringAccess or ConnectionState.ConfiguringNoAccess;
            // Notifies bindings of the command after canLockOrUnlockDevice changed, so they can
            // read its availability again.
            this.RaisePropertyChanged(() => this.ResolveWarningCommand, base.RaisePropertyChanged);
            // The icon is hidden only for UnAuthorized, so it can be visible while the command is
            // disabled, for example in ConnectionEstablished.
            this.ShowWarningIcon = deviceConnection.State != ConnectionState.UnAuthorized;
            this.SetFirmwareVersionShort();
        }

        /// <summary>
        /// Toggles access: in ConfiguringNoAccess it asks for authorization, otherwise it
        /// disconnects. The command is enabled only in the two configuring states, so the else
        /// branch normally handles ConfiguringAccess, but the state is read again here and may have
        /// changed since.
        /// </summary>
        private async Task LockOrUnlockDevice()
        {
            if (ConnectionState.ConfiguringNoAccess.Equals(this.Connection.State))
            {
                await this.Connection.CheckAuthorizationAsync(true).ConfigureAwait(false);
            }
            else
            {
                await this.Connection.DisconnectAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Starts from the model's three-segment firmware string. Only for a non-empty DeviceId in
        /// ConfiguringAccess, ConfiguringNoAccess or ConnectionEstablished does it compare the full
        /// model version with the discovered device's. On a mismatch the text becomes
        /// FirmwareUpdateRequiredVersion, filled with the discovered version first and the model's
        /// short version second.
        /// </summary>
        private void SetFirmwareVersionShort()
        {
            this.FirmwareVersionShort = this.Model.FirmwareVersion.ToThreeSegmentsVersionString();
            if (!string.IsNullOrEmpty(this.Model.DeviceId))
            {
                if (this.Connection.State is
                    ConnectionState.ConfiguringAccess or
                    ConnectionState.ConfiguringNoAccess or
                    ConnectionState.ConnectionEstablished)
                {
                    var discoveredDevice = this.deviceResolver.GetDiscoveredDeviceById(this.Model.DeviceId);
                    if (!this.Model.FirmwareVersion.Equals(discoveredDevice.FirmwareVersion))
                    {
                        this.FirmwareVersionShort = string.Format(
                            Resources.FirmwareUpdateRequiredVersion,
                            discoveredDevice.FirmwareVersion.ToThreeSegmentsVersionString(),
                            this.FirmwareVersionShort);
                    }
                }
            }
        }
    }
}
