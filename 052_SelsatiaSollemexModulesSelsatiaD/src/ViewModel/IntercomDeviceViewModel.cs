/*
 * Presents one intercom device and its connection for binding: name, a tooltip with the device's
 * IP address, a description text and status icon derived from the last operation result and the
 * connection's state flags, and an unlock command. Icons are looked up once at construction, and
 * observers on the model's name, its IP configuration and the connection's State raise change
 * notifications for the derived properties. Description and StatusIcon test conditions in the same
 * order, so each text pairs with a matching icon. The instance is awaitable through GetAwaiter,
 * which exposes the task started by the last unlock.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class IntercomDeviceViewModel : NotifyBindableBase, IIntercomDeviceViewModel
    {
        private readonly IStatefulDeviceConnection statefulDeviceConnection;
        private readonly IApplication application;
        private DrawingBrush deviceOpenIcon;
        private DrawingBrush deviceCloseIcon;
        private DrawingBrush deviceWarningIcon;
        private DrawingBrush deviceErrorIcon;

        public IntercomDeviceViewModel(IPhysicalDeviceModel physicalDeviceModel, IStatefulDeviceConnection statefulDeviceConnection, IApplication application)
        {
            this.Model = physicalDeviceModel;
            this.statefulDeviceConnection = statefulDeviceConnection;
            this.application = application;

            // Icons are loaded before anything else so StatusIcon never returns an unset brush
            // once bindings read it.
            InitUsedResources();
            UpdateName();
            // UpdateName already refreshes the tooltip, so this call repeats that work.
            UpdateNameToolTip();
            UpdateConnectionInformation();

            // The task is stored before it is awaited so GetAwaiter can hand it out while the
            // check is still running; ConfigureAwait(true) resumes on the captured context.
            UnlockDevice = new RelayCommand(async ignore => { checkAuthorizationAsync = this.statefulDeviceConnection.CheckAuthorizationAsync(true); await checkAuthorizationAsync.ConfigureAwait(true); },
                ignore => CanExecuteUnlockDevice());


            PropertyObserverFactory.CreateStatic(Model, () => Model.EntityName, ignore => UpdateName()).Register(this);
            PropertyObserverFactory.CreateStatic(Model, () => Model.IpConfiguration, ignore => UpdateNameToolTip()).Register(this);
            // Any change of connection State re-raises every property derived from the connection
            // flags.
            PropertyObserverFactory.CreateStatic(this.statefulDeviceConnection, () => this.statefulDeviceConnection.State,
                    ignore => UpdateConnectionInformation()).Register(this);
        }

        public IPhysicalDeviceModel Model { get; }

        public string Name
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string NameToolTip
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string Description
        {
            get
            {
                // Priority order: a failed operation result, then configuring or commissioning,
                // then connected, then unauthorized, and finally the possibly-offline text. A
                // connected device with an error result therefore shows the error.
                if (OperationResult != null && OperationResult.Error)
                {
                    return GetErrorInfo(OperationResult);
                }
                if (statefulDeviceConnection.IsConfiguring || statefulDeviceConnection.IsCommissioning ||
                    statefulDeviceConnection.IsPreCommissioning)
                {
                    return Resources.Resources.IntercomMessageDeviceNotReady;
                }
                if (statefulDeviceConnection.IsConnected)
                {
                    return Resources.Resources.IntercomMessageDeviceUnlocked;
                }
                if (statefulDeviceConnection.IsUnauthorized)
                {
                    return Resources.Resources.IntercomMessageDeviceLocked;
                }
                return Resources.Resources.IntercomMessageDevicePossibleOffline;
            }
        }

        public bool IsOperable => statefulDeviceConnection.IsConnected;

        public DrawingBrush StatusIcon
        {
            get
            {
                if (OperationResult != null && OperationResult.Error)
                {
                    return deviceErrorIcon;
                }
                if (statefulDeviceConnection.IsConfiguring || statefulDeviceConnection.IsCommissioning ||
                    statefulDeviceConnection.IsPreCommissioning)
                {
                    return deviceWarningIcon;
                }
                if (statefulDeviceConnection.IsConnected)
                {
                    return deviceOpenIcon;
                }
                if (statefulDeviceConnection.IsUnauthorized)
                {
                    return deviceCloseIcon;
                }
                // Falls back to the error icon while Description shows the possibly-offline text.
                return deviceErrorIcon;
            }
        }

        public bool ShowUnlock => statefulDeviceConnection.IsUnauthorized;

        public ICommand UnlockDevice { get; }

        public IDeviceOperationResult OperationResult
        {
            get { return Get<IDeviceOperationResult>(); }
            set
            {
                // Description and StatusIcon depend on this value, so their notifications are
                // raised after storing it.
                Set(value);
                RaisePropertyChanged(() => Description);
                RaisePropertyChanged(() => StatusIcon);
            }
        }

        /// <summary>
        /// Null until the unlock command has run once.
        /// </summary>
        private Task checkAuthorizationAsync;

        public TaskAwaiter GetAwaiter()
        {
            return checkAuthorizationAsync.GetAwaiter();
        }

        private static bool FailedDueToGdsError(IDeviceOperationResult operationResult)
        {
            // True only for an error that also carries a GDS error object.
            return operationResult.Error && operationResult.GdsError != null;
        }

        private static bool FailedWithoutGdsCommunication(IDeviceOperationResult operationResult)
        {
            // Checks only Error; in GetErrorInfo it is reached after the GDS case is ruled out, so
            // it covers errors without GDS details.
            return operationResult.Error;
        }

        private void UpdateName()
        {
            Name = Model.EntityName;
            UpdateNameToolTip();
        }

        private void UpdateNameToolTip()
        {
            // The format receives the entity name and the IP address; it reads IpConfiguration
            // directly, so the model must have one.
            NameToolTip = string.Format(Resources.Resources.IntercomMessageDeviceToolTip, Model.EntityName, Model.IpConfiguration.IpAddress);
        }

        private void UpdateConnectionInformation()
        {
            RaisePropertyChanged(() => Description);
            RaisePropertyChanged(() => StatusIcon);
            RaisePropertyChanged(() => ShowUnlock);
            RaisePropertyChanged(() => IsOperable);
        }

        private DrawingBrush GetIcon(string resourceKey)
        {
            // Uses an empty brush when there is no application or the lookup yields null, so
            // callers always get a brush.
            return application?.TryFindResource<DrawingBrush>(resourceKey) ?? new DrawingBrush();
        }

        private bool CanExecuteUnlockDevice()
        {
            return statefulDeviceConnection.IsUnauthorized;
        }

        private void InitUsedResources()
        {
            deviceOpenIcon = GetIcon("SelsatiaIconFunctionsOpen");
            deviceCloseIcon = GetIcon("SelsatiaIconFunctionsClose");
            deviceWarningIcon = GetIcon("SelsatiaIconGeneralWarning");
            deviceErrorIcon = GetIcon("SelsatiaIconGeneralError");
        }

        private string GetErrorInfo(IDeviceOperationResult operationResult)
        {
            if (FailedDueToGdsError(operationResult))
            {
                // Example: a GDS error with Text "A" and Hint "B" fills the details format with
                // "A" and "B".
                return string.Format(Resources.Resources.IntercomDeviceErrorDetails,
                    operationResult.GdsError?.Text,
                    operationResult.GdsError?.Hint
                );
            }
            if (FailedWithoutGdsCommunication(operationResult))
            {
                return Resources.Resources.HintCheckThePhysicalNetworkConnection;
            }
            return Resources.Resources.IntercomMessageUnknownDeviceError;
        }
    }
}
