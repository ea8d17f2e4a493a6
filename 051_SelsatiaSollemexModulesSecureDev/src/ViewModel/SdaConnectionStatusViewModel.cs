/*
 * Drives the SDA connect toggle. The toggle is visible only while SDA is configured and active,
 * and ConnectCommand uses the SDA API client to connect or, when already connected, to disconnect.
 * HandleConfiguration matches visibility, tooltip and checked state to the client's Connected flag
 * and clears the busy state. It runs at construction, after each connect or disconnect, on
 * ShowHint, and whenever the persistence service's IsConfigured or IsSdaActive changes. While a
 * connect runs, the busy indicator is on and undo/redo is off. A failed connect while a project is
 * open fills the hint popup and raises Notification. The view model can be awaited, which waits on
 * the last connect task.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.ViewModel
{
    internal class SdaConnectionStatusViewModel : NotifyBindableBase, IAsyncConstructor, ISdaConnectionStatusViewModel
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SdaConnectionStatusViewModel));
        private readonly ISdaApiClient sdaClient;
        private readonly ISdaPersistenceService sdaConfigurationPersistenceService;
        private readonly ICurrentProjectProvider projectProvider;
        private readonly IShellService shellService;
        private readonly ICommissioningWorkInProgressPlugin commissioningWorkInProgressPlugin;
        /// <summary>
        /// Holds the most recent task started by ConnectCommand, which GetAwaiter hands out; it is
        /// null until the first connect.
        /// </summary>
        private Task awaiter;
        
        public SdaConnectionStatusViewModel(ISdaApiClient sdaApiClient, ICurrentProjectProvider currentProjectProvider, ISdaPersistenceService sdaPersistenceService, IShellService shellService, ICommissioningWorkInProgressPlugin commissioningWorkInProgressPlugin)
        {
            this.projectProvider = currentProjectProvider;
            this.sdaConfigurationPersistenceService = sdaPersistenceService;
            this.shellService = shellService;
            this.commissioningWorkInProgressPlugin = commissioningWorkInProgressPlugin;
            this.sdaClient = sdaApiClient;

            // Sets the initial toggle state from the persistence service before any listener is
            // attached.
            HandleConfiguration();

            ConnectCommand = new RelayCommand(async args =>
            {
                // The task is stored before it is awaited, so anyone awaiting the view model waits
                // on this connect while it is still running.
                var task = Connect();
                awaiter = task;
                await task.ConfigureAwait(false);
            }, CanConnect);
            // Only closes the info popup; it does not cancel a connect that is running.
            CancelCommand = new RelayCommand(_ => ShowInfoPopup = false);

            // A change to configuration or activation re-evaluates the toggle, and
            // HandleConfiguration may then drop a live connection.
            sdaPersistenceService.CreateStatic(() => sdaPersistenceService.IsConfigured, _ => HandleConfiguration()).Register(this);
            sdaPersistenceService.CreateStatic(() => sdaPersistenceService.IsSdaActive, _ => HandleConfiguration()).Register(this);

            // Asks CanConnect again whenever commissioning starts or stops, so the toggle is
            // disabled while commissioning runs.
            commissioningWorkInProgressPlugin.CreateStatic(() => commissioningWorkInProgressPlugin.AreProcessesRunning, _ => ConnectCommand.RaiseCanExecuteChanged()).Register(this);
        }

        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        public event EventHandler<NotifyActionPerformedEventArgs> HintNotification;

        public bool ShowSdaInstantControl
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool ShowBusyIndicator
        {
            get => Get<bool>();
            private set
            {
                Set(value);
                // Every change of the busy state asks CanConnect again, which blocks the command
                // while busy.
                ConnectCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsChecked
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public ICommand ConnectCommand { get; }

        public string Tooltip
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ActionMessage
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Opens the popup with the additional SDA information at the toggle; ShowHint sets it and
        /// CancelCommand closes it.
        /// </summary>
        public bool ShowInfoPopup
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Opens the hint popup at the toggle that shows HintMessages, the message of a failed
        /// connect.
        /// </summary>
        public bool ShowConnectStatus
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IEnumerable<HintMessage> HintMessages
        {
            get => Get<IEnumerable<HintMessage>>();
            private set => Set(value);
        }

        /// <summary>
        /// Lets callers await the view model itself, which waits on the most recently started
        /// connect task.
        /// </summary>
        public TaskAwaiter GetAwaiter()
        {
            return awaiter.GetAwaiter();
        }

        public void ShowHint()
        {
            ShowInfoPopup = true;
            // After listeners have been told, the configuration is read again so the popup
            // reflects the current state.
            Dispatch.Action(() => HintNotification?.Invoke(this, new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.ShowAssignedAdditionalDevices)), shouldInvokeRecursive: true);
            HandleConfiguration();
        }

        private bool CanConnect(object obj)
        {
            // Example: busy false but commissioning processes running gives false, so the toggle
            // cannot be used.
            return !ShowBusyIndicator &&
                   !commissioningWorkInProgressPlugin.AreProcessesRunning;
        }

        private async Task Connect()
        {
            // is connected then disconnect
            if (sdaClient.Connected)
            {
                // Disconnecting does not turn on the busy indicator; the state is simply
                // refreshed.
                sdaClient.Disconnect();
                HandleConfiguration();
                return;
            }

            // HandleConfiguration at the end clears the busy state and re-enables undo/redo.
            ShowBusyIndicator = true;
            shellService.IsUndoRedoEnabled = false;
            // The client receives the token source itself. If the source is cancelled by the time
            // the call returns, the result is ignored and no state refresh follows.
            var cancellationToken = new CancellationTokenSource();
            var result = await sdaClient.ConnectAsync(sdaConfigurationPersistenceService?.SdaShortConnectorId, sdaConfigurationPersistenceService?.SdaAuthorizationKey, cancellationToken).ConfigureAwait(false);
            if (!cancellationToken.IsCancellationRequested)
            {
                // A failure is reported only while a project is open; with no project open, a
                // failed connect only refreshes the toggle state.
                if (!result.Success && projectProvider.IsProjectOpen())
                {
                    // The client's reason text is formatted into the localized failure message.
                    ActionMessage = string.Format(Sollemex.Resources.Resources.SdaConnectionFailed, result.Reason);
                    // A single hint whose acknowledge command closes the status popup again.
                    HintMessages = new[] { new HintMessage(ActionMessage, new RelayCommand(_ => ShowConnectStatus = false)) };
                    ShowConnectStatus = true;
                    Dispatch.Action(() => Notification?.Invoke(this, new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.ShowAssignedAdditionalDevices)), shouldInvokeRecursive: true);
                }
                HandleConfiguration();
            }
        }
        
        /// <summary>
        /// Works only when the persistence service also implements ISdaConfigurationSettings;
        /// otherwise it only logs an error and leaves every state unchanged.
        /// </summary>
        private void HandleConfiguration()
        {
            var systemSettings = sdaConfigurationPersistenceService as ISdaConfigurationSettings;
            if (systemSettings != null)
            {
                // Example: IsConfigured true with IsSdaActive false hides the toggle.
                ShowSdaInstantControl = sdaConfigurationPersistenceService.IsConfigured && systemSettings.IsSdaActive;
                if (sdaClient.Connected)
                {
                    if (ShowSdaInstantControl)
                    {
                        Tooltip = Sollemex.Resources.Resources.SdaDisconnect;
                        IsChecked = true;
                    }
                    else
                    {
                        // A live connection is dropped once SDA is unconfigured or inactive;
                        // tooltip and IsChecked keep their earlier values on this path.
                        sdaClient.Disconnect();
                    }
                }
                else
                {
                    Tooltip = Sollemex.Resources.Resources.SdaConnect;
                    IsChecked = false;
                }

                // Ends the busy state that Connect started; it also runs on paths where no connect
                // took place.
                ShowBusyIndicator = false;
                shellService.IsUndoRedoEnabled = true;
            }
            else
            {
                Log.Error($"Could not find SDA project part (system settings) for project '{projectProvider?.GetCurrentOpenedProject()?.EntityName}'.");
            }
        }

        /// <summary>
        /// One message of the hint popup, closed by its acknowledge button.
        /// </summary>
        public class HintMessage
        {
            public HintMessage(string text, ICommand acknowledgeCommand)
            {
                Text = text;
                AcknowledgeCommand = acknowledgeCommand;
            }

            public string Text { get; }

            public ICommand AcknowledgeCommand { get; }
        }
    }
}
