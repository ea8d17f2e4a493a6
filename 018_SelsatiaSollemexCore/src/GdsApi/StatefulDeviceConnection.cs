/*
 * Tracks one device's connection through a state machine and runs device commands only in states
 * that allow them. Public commands funnel into ExecuteCommandAsyncOnCondition or
 * ExecuteCommandAsync. Each one passes a state gate (often after a short wait while Configuring),
 * an optional authorization check that may open the password dialog, an optional entry transition,
 * the action itself and then a success or failure transition, with exceptions mapped to
 * AuthorizationException or ConnectionException. The connection object is created in ConnectAsync
 * and dropped when it reports a failure; value changes of data point 1002 drive the step from
 * Configuring to ConnectionEstablished unless ready handling is switched off for commissioning.
 * Each change of the machine's CurrentState recomputes the boolean flags and IP text and raises
 * change and update events, while SSDP announcements, a three-minute search timer and a
 * ready-value retry loop feed further transitions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Core.GdsApi.Events;
using Selsatia.Sollemex.Core.GdsApi.Events.Parsers;
using static Selsatia.Sollemex.Core.GdsApi.Requests.GdsRequestApplicationEvent;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.DeviceDataStorage;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Prism.Events;
using static Selsatia.Sollemex.Core.Contracts.Device.FirmwareUpdateResult;
using InputEvents = Selsatia.Sollemex.Core.GdsApi.GdsConnectionStateMachine.InputEvents;

namespace Selsatia.Sollemex.Core.GdsApi
{
    /// <summary>
    /// The flag properties below are stored through the base class's Get/Set; the constructor ends
    /// with ClearBufferedDeferredChangeEvents, and each state change seen by the CurrentState
    /// observer calls RaiseBufferedDeferredChangeEvents.
    /// </summary>
    internal class StatefulDeviceConnection : DeferredModelEventsBase, IStatefulDeviceConnection, IWeakEventListenerHost
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(StatefulDeviceConnection));
        private readonly IConnectionFactory connectionFactory;
        private readonly IDeviceDataStorageService deviceDataStorageService;
        private readonly IDevicePasswordService devicePasswordService;
        /// <summary>
        /// Factory keyed by device id. CheckAuthorizationAsync calls it only while the state counts
        /// as unauthorized, and a null result from its check is recorded as Canceled.
        /// </summary>
        private readonly Func<string, IDevicePasswordDialogFactory> createDevicePasswordService;
        private readonly IDeviceResolver deviceResolver;
        private readonly IXmlRpcFragmentedFirmwareMgmtService xmlRpcFragmentedFirmwareMgmtService;
        private readonly GdsConnectionStateMachine stateMachine;
        private readonly IDeviceReadyService deviceReadyService;
        private readonly Func<IGetActiveProjectOperation> createGetActiveProjectOperation;
        private readonly Func<IGetProjectConfigurationOperation> createGetProjectConfigurationOperation;
        /// <summary>
        /// Milliseconds that WaitOnConfiguringDoneForTimeout and SetDeviceConfig wait for
        /// Configuring to end when no other timeout is given; the default of 2000 means two
        /// seconds.
        /// </summary>
        private readonly int readyDataPointWaitTimeout;
        private readonly IGdsSystemPropertiesService gdsSystemPropertiesService;
        private readonly IConnectionCommandResultFactory connectionCommandResultFactory;
        /// <summary>
        /// One-shot search timer: SetupWaitingForDeviceTimer sets it to three minutes, transitions
        /// into WaitingForDevice start it, rediscovery stops it, and TimerOnElapsed stops it after
        /// raising Timeout.
        /// </summary>
        private readonly ITimer waitingForDeviceTimer;
        private readonly ITransitionFactory transitionFactory;
        /// <summary>
        /// Returns a disposable per device id that ConnectAsync holds while creating and checking
        /// the connection; a null factory or a null guard is accepted because using skips Dispose
        /// for null.
        /// </summary>
        private readonly Func<string, IConnectionGuard> connectionGuard;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// The single synchronizer for this device. GetOrCreateGdsApiConnectionAsync sets it,
        /// possibly to null, and the failure handler clears it. Reads go through
        /// GetCurrentConnection, which hides it unless IsConnected; only the disconnect methods use
        /// the field directly.
        /// </summary>
        private IGdsApiSynchronizer connection;
        /// <summary>
        /// Gate for OnDataPointReadyValueAsync: while true, value changes of data point 1002 move
        /// the state. Commissioning turns it off; ConnectAsync, RegisterConnectionEvents, the
        /// DatapointReady transition and the OperationAborted loop in Configuring turn it back on.
        /// </summary>
        private bool handleReadyDataPointTransitions = true;
        /// <summary>
        /// Rebuilt by RefreshIpString on each StateChanged, so IpString is computed from the state
        /// current at its first read after the change, not at the moment of the change.
        /// </summary>
        private Lazy<string> ipaddressString;
        /// <summary>
        /// Cached request delegate for the ready-value retry loop; StartTimerForReadyDatapointRetry
        /// creates it when null, and its timeout callback resets it to null before raising Timeout
        /// again.
        /// </summary>
        private Func<Task> pendingReadyDatapointRequest;

        /// <summary>
        /// Creates the state machine for deviceId, fills its transition table and binds its state
        /// changes to SetStateAndNotify before the remaining services are stored. It then derives
        /// the flags for the initial state and clears buffered change events. A null deviceId
        /// throws only after the machine, the observer and the shutdown subscription are in place.
        /// </summary>
        public StatefulDeviceConnection(IConnectionFactory connectionFactory,
            IDeviceDataStorageService deviceDataStorageService, string deviceId, IDeviceResolver deviceResolver,
            IDevicePasswordService devicePasswordService, IXmlRpcFragmentedFirmwareMgmtService xmlRpcFragmentedFirmwareMgmtService,
            ITimer timer,
            Func<string, GdsConnectionStateMachine> gdsConnectionStateMachine, IDeviceReadyService createDeviceReadyService,
            Func<IGetActiveProjectOperation> createGetActiveProjectOperation,
            Func<IGetProjectConfigurationOperation> createGetProjectConfigurationOperation,
            IGdsSystemPropertiesService gdsSystemPropertiesService, IConnectionCommandResultFactory connectionCommandResultFactory,
            Func<string, IDevicePasswordDialogFactory> createDevicePasswordService, IEventAggregator eventAggregator, ITransitionFactory transitionFactory,
            Func<string, IConnectionGuard> connectionGuard,
            int readyDataPointWaitTimeout = 2000)
        {
            this.connectionCommandResultFactory = connectionCommandResultFactory;
            this.createDevicePasswordService = createDevicePasswordService;
            this.transitionFactory = transitionFactory;
            this.connectionGuard = connectionGuard;
            this.gdsSystemPropertiesService = gdsSystemPropertiesService;
            this.readyDataPointWaitTimeout = readyDataPointWaitTimeout;
            this.connectionFactory = connectionFactory;
            deviceReadyService = createDeviceReadyService;
            // Sets the three-minute interval and attaches TimerOnElapsed; the same timer instance
            // serves every later search.
            waitingForDeviceTimer = SetupWaitingForDeviceTimer(timer);
            this.devicePasswordService = devicePasswordService;
            this.deviceResolver = deviceResolver;
            DeviceId = deviceId;
            // The machine is created per device id before InitializeStateMachine registers the
            // transitions; ObserveStateMachine then ties its CurrentState changes to
            // SetStateAndNotify.
            stateMachine = gdsConnectionStateMachine(deviceId);
            InitializeStateMachine();
            ObserveStateMachine();
            this.eventAggregator = eventAggregator;
            // On the shutdown event the state machine is stopped; a null aggregator or a null
            // event here just skips the subscription.
            eventAggregator?.GetEvent<GptShutdownEvent>()?.Subscribe(me => { stateMachine?.Stop(); });
            this.deviceDataStorageService = deviceDataStorageService;
            this.xmlRpcFragmentedFirmwareMgmtService = xmlRpcFragmentedFirmwareMgmtService;
            this.createGetActiveProjectOperation = createGetActiveProjectOperation;
            this.createGetProjectConfigurationOperation = createGetProjectConfigurationOperation;

            // An empty id passes with only a log entry, which makes IsPaired false and
            // LocalizedState empty.
            if(DeviceId == null)
            {
                throw new ArgumentException("Can not create connection for Device ID = null.");
            }
            if(string.IsNullOrEmpty(DeviceId))
            {
                Log.Debug("Created connection for device with empty id.");
            }

            // Computes the flags and IP text for the initial state; the following call clears the
            // change events buffered by it.
            StateChanged();

            ClearBufferedDeferredChangeEvents();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public event EventHandler<ConnectionUpdateEventArgs> UpdateEvent;
        public event EventHandler<IGdsEventForValueChanged> OnValueChanged;
        public event Action OnDeviceConfigurationChanged;
        public event Action OnProjectConfigurationChanged;
        public event Action OnSubDeviceConfigurationChanged;

        public ConnectionState State => stateMachine.GetState();

        /// <summary>
        /// Unpaired connections (empty DeviceId) show an empty string instead of a localized state
        /// name.
        /// </summary>
        public string LocalizedState => !string.IsNullOrEmpty(DeviceId) ? ConnectionStateLocalizer.Localize(State) : string.Empty;

        /// <summary>
        /// Set only in HandleSsdpEventAsync and only to true; nothing in this class resets it to
        /// false.
        /// </summary>
        public bool HasGds { get; private set; }

        public string IpString => ipaddressString.Value;

        public bool IsOffline
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsUnauthorized
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsCommissioning { get; private set; }

        public bool IsPreCommissioning
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsConnected
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Unlike the other flags this setter is public, but StateChanged overwrites the value from
        /// the current state each time it runs.
        /// </summary>
        public bool IsWaitingForDevice
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsGdsConnectionAvailable
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsReadable
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsConfiguring
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        /// Pairing is judged only by a non-empty DeviceId, not by the connection state.
        /// </summary>
        public bool IsPaired => !string.IsNullOrEmpty(DeviceId);

        public string DeviceId { get; }

        /// <summary>
        ///     attach a new password to the device and change the password dependend on the outcome of the result of the
        ///     device-request
        /// </summary>
        /// <param name="userName">username to send to the device</param>
        /// <param name="oldPassword">current unsecure device password</param>
        /// <param name="newPassword">new unsecure device password</param>
        /// <returns>describes the result of the password attachment and the password change</returns>
        public Task<IConnectionCommandResult<IGdsResponseForChangePassword>> ChangePassword(string userName, SecureString oldPassword,
            SecureString newPassword, bool showPasswordDialog = true, bool returnGdsResponseOnUnauthorized = false)
        {
            Log.Info($"ChangePassword of {DeviceId} with connection state {State}");

            // returnGdsResponseOnUnauthorized is passed as isImplicit to CanExecuteGetCommand:
            // with the default false the change may also run in UnAuthorized, with true it needs a
            // readable state. Success means a response without error and has no transition event
            // configured.
            return ExecuteCommandAsyncOnCondition(async () => await CanExecuteGetCommand(returnGdsResponseOnUnauthorized),
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.ChangePassword(userName, oldPassword, newPassword, false),
                result => !result.HasError,
                showPasswordDialog: showPasswordDialog);
        }

        /// <summary>
        /// The password dialog factory is asked only while the state counts as unauthorized;
        /// otherwise no dialog appears. AuthorizedAndReadable is read from State after the awaited
        /// check, so any state change made during the check is reflected. Canceled is set only when
        /// the factory's check returned null.
        /// </summary>
        public virtual async Task<ICheckAuthorizationResult> CheckAuthorizationAsync(bool checkFactoryPassword = true)
        {
            var result = new CheckAuthorizationResult();
            if(IsUnauthorized)
            {
                var device =
                    await createDevicePasswordService(DeviceId).CheckAuthorizationAsync(checkFactoryPassword)
                        .ConfigureAwait(false);
                if(device == null)
                {
                    result.Canceled = true;
                }
            }

            // Readability is decided by the current state alone, so a non-canceled dialog can
            // still produce false here.
            result.AuthorizedAndReadable = DeviceConnectionStateSemantic.GetIsReadable(State);

            return result;
        }

        /// <summary>
        /// Returns true when unauthorized or when GetCurrentConnection finds no live connection;
        /// only a live connection answers with its own ConnectedWithAuthorizationHeader flag.
        /// </summary>
        public bool IsConnectedWithAuthorizationHeaders()
        {
            if(IsUnauthorized)
            {
                return true;
            }

            var gdsApiSynchronizer = GetCurrentConnection();

            return gdsApiSynchronizer == null || gdsApiSynchronizer.ConnectedWithAuthorizationHeader;
        }

        /// <summary>
        ///     Clears App Data (only) on the device
        /// </summary>
        /// <param name="allowForCommissioning">
        ///     optionally allow command execution for device configuring
        /// </param>
        /// <returns>A connection command result</returns>
        public Task<IConnectionCommandResult<IGdsResponseForRestart>> ClearAppDataAsync(bool allowForCommissioning = false)
        {
            Log.Info($"ClearAppData of {DeviceId} with connection state {State}");

            // allowForCommissioning swaps the gate: true accepts CommissioningDownload or
            // ConnectionEstablished, false accepts ConnectionEstablished or UnAuthorized. Both
            // first wait out a Configuring state for up to readyDataPointWaitTimeout.
            return ExecuteCommandAsyncOnCondition(
                async () => allowForCommissioning ? await CanExecuteInCommissioningCommand() : await CanExecuteGeneralCommand(),
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.Restart(GdsRestartType.AppDataReset),
                result => !result.HasError);
        }

        /// <summary>
        ///     Clears ProjectData on the device.
        /// </summary>
        /// <returns>A connection command result</returns>
        public Task<IConnectionCommandResult<IGdsResponseForRestart>> ClearProjectData()
        {
            Log.Info($"ClearProjectData of {DeviceId} with connection state {State}");

            // Requires ConnectionEstablished or UnAuthorized after the Configuring wait; the
            // restart uses the project-data reset type and has no transition event configured.
            return ExecuteCommandAsyncOnCondition(CanExecuteGeneralCommand,
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.Restart(GdsRestartType.ProjectDataReset),
                result => !result.HasError);
        }

        /// <summary>
        /// The table registers OperationCompleted from FirmwareUpdate and CommissioningDownload to
        /// Configuring, and from PreCommissioning to CommissioningDownload. OperationAborted leads
        /// to Configuring from ConnectionEstablished, WaitingForDevice, PreCommissioning,
        /// CommissioningDownload and Configuring itself.
        /// </summary>
        public Task OperationCompletedAsync(bool operationSucceed)
        {
            Log.Info($"Operation completed: {operationSucceed}");
            Log.Info($"Operation aborted: {!operationSucceed}");

            var transition = operationSucceed ? InputEvents.OperationCompleted : InputEvents.OperationAborted;
            return stateMachine.ExecuteTransitionAsync(transition);
        }

        /// <summary>
        /// Waits through the device-ready service only when the state is not already
        /// ConnectionEstablished, the only state from which CommissioningStarted is registered. The
        /// transition is attempted even if the wait did not reach that state; the log lines only
        /// report the outcome.
        /// </summary>
        public async Task CommissioningStartedAsync()
        {
            if(!ConnectionState.ConnectionEstablished.Equals(State))
            {
                Log.Info($"Device is in state: '{State}'");
                await deviceReadyService.WaitForDeviceReadyAsync(GetCurrentConnection).ConfigureAwait(false);
            }
            if(ConnectionState.ConnectionEstablished.Equals(State))
            {
                Log.Info($"Device is ready for commissioning. Deactivating ready data point handling and trying to enter: '{ConnectionState.PreCommissioning}'");
            }

            // Entering PreCommissioning switches off ready-value handling, so changes of data
            // point 1002 are ignored until something switches it back on.
            await stateMachine.ExecuteTransitionAsync(InputEvents.CommissioningStarted).ConfigureAwait(false);

            if(ConnectionState.PreCommissioning.Equals(State))
            {
                Log.Info($"Entered state: '{ConnectionState.PreCommissioning}' successfully");
            }
        }

        /// <summary>
        /// Raised by the ready service when no ready value arrives in time. Timeout keeps
        /// Configuring in place with a retry, moves PreCommissioning to Configuring and moves
        /// WaitingForDevice to Offline.
        /// </summary>
        public Task DataPointReadyTimeoutTransitionAsync()
        {
            return stateMachine.ExecuteTransitionAsync(InputEvents.Timeout);
        }

        /// <summary>
        /// Success callback of the ready service; DatapointReady is registered only from
        /// Configuring, where it leads to ConnectionEstablished.
        /// </summary>
        public Task DataPointReadyAsync()
        {
            return stateMachine.ExecuteTransitionAsync(InputEvents.DatapointReady);
        }

        /// <summary>
        ///     Resets the project assignment of the device.
        /// </summary>
        /// <returns>A connection command result</returns>
        public Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> UnpairAsync()
        {
            // Clears the project assignment by writing Guid.Empty as the "Project" value. On an
            // error response OperationAborted sends ConnectionEstablished into Configuring and
            // starts a ready request.
            return ExecuteCommandAsyncOnCondition(CanExecuteGeneralCommand,
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.SetDeviceConfigurationAsync("Project", Guid.Empty.ToString()),
                result => !result.HasError, onFailure: InputEvents.OperationAborted);
        }

        public override string ToString()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append($"ConnectionState of '{DeviceId}' ");
            stringBuilder.Append($"State:'{State}' ");
            return stringBuilder.ToString();
        }

        /// <summary>
        ///     Resets the device to factory defaults and removes the stored password.
        /// </summary>
        /// <returns>A connection command result</returns>
        public Task<IConnectionCommandResult<IGdsResponseForRestart>> FactoryReset()
        {
            Log.Info($"FactoryReset of {DeviceId} with connection state {State}");
            // The stored password is removed only after a successful restart. Reset skips the
            // factory password check for this type, and the FactoryReset transition leads from
            // ConnectionEstablished to WaitingForDevice with the search timer running.
            return ResetAndRemovePassword(GdsRestartType.FactoryReset, InputEvents.FactoryReset);
        }

        public Task<IConnectionCommandResult<IGdsResponseForRestart>> ConfigurationReset()
        {
            Log.Info($"ConfigurationReset of {DeviceId} with connection state {State}");
            // Same flow as FactoryReset with the configuration-reset type: no factory password
            // check, password removed on success, and WaitingForDevice plus search timer from
            // ConnectionEstablished.
            return ResetAndRemovePassword(GdsRestartType.ConfigurationReset, InputEvents.ConfigurationReset);
        }

        public Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> FireSetDeviceConfigAndKillConnection(
            params KeyValuePair<string, string>[] deviceConfiguration)
        {
            Log.Info($"FireSetDeviceConfigAndKillConnection of {DeviceId} with connection state {State}");
            // On success ChangeIp moves ConnectionEstablished to WaitingForDevice and starts the
            // three-minute search; on an error response OperationAborted sends the state into
            // Configuring instead.
            return ExecuteCommandAsyncOnCondition(CanExecuteGeneralCommand,
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.FireSetDeviceConfigAndKillConnection(deviceConfiguration),
                result => !result.HasError, InputEvents.ChangeIp, onFailure: InputEvents.OperationAborted);
        }

        public Task<IConnectionCommandResult<IGdsResponseForGetConfigurationFromDevice>> GetConfigurationFromDevice(bool isImplicit = true,
            bool thrownExceptions = false)
        {
            Log.Debug($"GetConfigurationFromDevice of {DeviceId} with connection state {State}");

            // isImplicit decides whether UnAuthorized is enough. With the default true the state
            // must be readable after the Configuring wait; with false an unauthorized connection
            // also passes and the authorization check decides.
            return ExecuteCommandAsyncOnCondition(async () => await CanExecuteGetCommand(isImplicit),
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.GetConfigurationFromDeviceAsync("1000", GdsApiIdentificationType.Id, thrownExceptions),
                result => !result.HasError);
        }

        public Task<IConnectionCommandResult<IGdsResponseForGetConfigurationFromChannel>> GetConfigurationFromChannel(int channelId = 1001,
            bool thrownExceptions = false)
        {
            Log.Debug($"GetConfigurationFromDevice of {DeviceId} with connection state {State}");

            // Passes true as isImplicit, so this read needs a readable state; the channel id is
            // sent as its decimal string, e.g. 1001 becomes "1001".
            return ExecuteCommandAsyncOnCondition(async () => await CanExecuteGetCommand(true),
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.GetConfigurationFromChannelAsync($"{channelId}", GdsApiIdentificationType.Id, thrownExceptions),
                result => !result.HasError);
        }

        public Task<IConnectionCommandResult<IGdsResponseForGetDeviceConfiguration>> GetDeviceConfigurationIpcAsync(
             bool thrownExceptions = false, bool showPassword = true)
        {
            Log.Debug($"GetDeviceConfigurationIpcAsync of {DeviceId} with connection state {State}");

            // Only IsReadable is checked, without waiting for Configuring to end; showPassword
            // controls whether the authorization check runs before the call.
            return ExecuteCommandAsyncOnCondition(() => Task.FromResult(IsReadable), connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.GetDeviceConfigurationIpcAsync(thrownExceptions), result => !result.HasError,
                showPasswordDialog: showPassword);
        }

        public Task<IConnectionCommandResult<IGdsResponseForGetValue>> GetValueAsync(string identifierValue,
            GdsApiIdentificationType identificationType = GdsApiIdentificationType.Id, bool? internalValue = true,
            bool thrownExceptions = false)
        {
            Log.Debug($"GetValueAsync of {DeviceId} with connection state {State}");
            // The default get gate admits only readable states; the response is returned without a
            // transition and without raising OnValueChanged.
            return ExecuteCommandAsyncOnCondition(async () => await CanExecuteGetCommand(),
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.GetValueAsync(identifierValue, identificationType, internalValue, thrownExceptions),
                result => !result.HasError);
        }

        public async Task<IApplicationCommandResult<IGdsApplicationEventForGetUsageStatistics>> GetUsageStatistics()
        {
            var fncName = nameof(GetUsageStatistics);
            Log.Debug($"{fncName} of {DeviceId} with connection state {State}");
            // Two stages: this call sends the application-event request and maps its response,
            // then TryGetApplicationEvent waits on the connection for the matching event. The
            // success test tolerates a null response, because null?.HasError == false evaluates to
            // false instead of throwing.
            var commandResult = await ExecuteCommandAsyncOnCondition(
                () => CanExecuteGetCommand(),
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.RequestApplicationEvent<IUsageStatisticsGdsRequest, IGdsResponseForGetApplicationEvent>(),
                requestResult => requestResult?.HasError == false).ConfigureAwait(false);

                // A failed or refused request skips the wait, and any failure in it returns a
                // result wrapping default(T) instead of throwing.
                return await TryGetApplicationEvent<IGdsApplicationEventForGetUsageStatistics>(commandResult).ConfigureAwait(false);
        }

        public Task<IConnectionCommandResult<IGdsResponseForGetValue>> GetValueAsEvent(string identifierValue,
            GdsApiIdentificationType identificationType = GdsApiIdentificationType.Id,
            bool? internalValue = true, bool thrownExceptions = false)
        {
            Log.Debug($"GetValueAsEvent of {DeviceId} with connection state {State}");
            // Unlike GetValueAsync, this republishes the read value as a value-changed event
            // through GetValueAsEventIntern, so OnValueChanged listeners and the ready handling
            // see it. The success test accepts anything, so no failure transition follows.
            return ExecuteCommandAsyncOnCondition(async () => await CanExecuteGetCommand(),
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetValueAsEventIntern(identifierValue, identificationType, internalValue, thrownExceptions), _ => true);
        }

        public Task<IConnectionCommandResult<IGdsResponseForGetProcessView>> GetProcessViewAsync(bool thrownExceptions = false)
        {
            Log.Debug($"IGdsResponseForGetProcessView of {DeviceId} with connection state {State}");

            return ExecuteCommandAsyncOnCondition(async () => await CanExecuteGetCommand() ,
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.GetProcessViewAsync(thrownExceptions), result => !result.HasError);
        }

        /// <summary>
        ///     GetBackupProject. Loads the project stored for the device from the device data storage.
        /// </summary>
        public Task<IConnectionCommandResult<IImportedProject>> GetBackupProject(CancellationToken cancellationToken)
        {
            Log.Info($"GetBackupProject of {DeviceId} with connection state {State}");

            // Reads the project from the device data storage service rather than the connection,
            // yet still requires ConnectionEstablished or UnAuthorized. Only the Success status
            // counts as success, and no transitions are configured.
            return ExecuteCommandAsyncOnCondition(CanExecuteGeneralCommand,
                r => CreateResultFromImportedProjectResult(r),
                () => deviceDataStorageService.GetProject(DeviceId, cancellationToken),
                result => ImportedProjectStatus.Success.Equals(result.ImportStatus));
        }

		/// <summary>
		///     GetActiveProject
		/// </summary>
		public async Task<IConnectionCommandResult<IImportedProject>> GetActiveProject(CancellationToken cancellationToken,
            bool isImplicit = false, string commissioningMergeGuid = null)
        {
            Log.Info($"GetActiveProject of {DeviceId} with connection state {State}");

            var operation = createGetActiveProjectOperation();
            // Implicit calls use the pre-commissioning gate (readable, ConnectionEstablished or
            // PreCommissioning); explicit calls use CanExecuteGetCommand(false), which also admits
            // UnAuthorized. The success test passes for every status except None, including a null
            // project, but with no transitions configured it does not change the state.
            var importProjectTask = await ExecuteCommandAsyncOnCondition(() => isImplicit ? CanExecuteInPreCommissioningCommand() : CanExecuteGetCommand(false),
                    r => CreateResultFromImportedProjectResult(r ),
                    () => operation.GetProject(DeviceId, commissioningMergeGuid, cancellationToken),
                    result => ImportedProjectStatus.None != result?.ImportStatus).ConfigureAwait(false);
            // Unless the result is CommunicationProhibited, the call waits up to
            // readyDataPointWaitTimeout for a Configuring state to end before returning.
            if(!importProjectTask.CommunicationProhibited)
            {
                await WaitOnConfiguringDoneForTimeout().ConfigureAwait(false);
            }

            return importProjectTask;
        }

        /// <summary>
        ///     GetConfigurationProject
        /// </summary>
        public async Task<IConnectionCommandResult<IProjectConfigurationResult>> GetConfigurationProject
        (CancellationToken cancellationToken, string fileName = null)
        {
            Log.Info($"GetConfigurationProject of {DeviceId} with connection state {State}");

            var operation = createGetProjectConfigurationOperation();
            // Requires ConnectionEstablished or UnAuthorized; fileName is handed to the
            // configuration operation, and only the Success status passes the test.
            var importProjectTask = await ExecuteCommandAsyncOnCondition(CanExecuteGeneralCommand,
                r => CreateResultFromImportedProjectResult(r ),
                () => operation.GetConfiguration(DeviceId, cancellationToken, fileName),
                result => ImportedProjectStatus.Success == result?.ImportStatus).ConfigureAwait(false);
            if(!importProjectTask.CommunicationProhibited)
            {
                await WaitOnConfiguringDoneForTimeout().ConfigureAwait(false);
            }

            return importProjectTask;
        }

        public async Task<bool> WaitOnConfiguringDoneAsync()
        {
            // Passes GetCurrentConnection as a callback rather than a fixed connection object.
            return await deviceReadyService.WaitForDeviceReadyAsync(GetCurrentConnection).ConfigureAwait(false);
        }

        public async Task<IGdsSystemProperties> GetSystemPropertiesAsync()
        {
            Log.Info($"GetSystemPropertiesAsync of {DeviceId} with connection state {State}");
            IGdsSystemProperties sysProps = null;
            // Returns null when the state is not readable or when fetching fails; a failure inside
            // ExecuteCommandAsync also fires ConnectionException. The properties come from the
            // device description URL given by the resolver, and no password dialog is shown.
            if(IsReadable)
            {
                await ExecuteCommandAsync(async () =>
                {
                    var uri = deviceResolver.GetDeviceDescritpionUrl(DeviceId);
                    var gdsSystemProperties = await gdsSystemPropertiesService.GetAsync(uri).ConfigureAwait(false);
                    sysProps = gdsSystemProperties;
                }, showPasswordDialog: false).ConfigureAwait(false);
            }

            return sysProps;
        }

        public async Task HandleSsdpEventAsync(bool online, IDiscoveredDeviceModel discoveredDeviceModel)
        {
            Log.Debug($"HandleSsdpEvent of {DeviceId} with connection state {State}");
            // An online announcement fires two transitions in order: first Discovered or
            // NonGdsDeviceDiscovered, then Maintenance or DeviceIsHealthy depending on the health
            // check. Example: an unhealthy device announced while Discovered moves to
            // FirmwareUpdate; a healthy one announced while in FirmwareUpdate returns to
            // Discovered and reconnects.
            if(online)
            {
                if(discoveredDeviceModel.HasGds)
                {
                    HasGds = discoveredDeviceModel.HasGds;
                    await stateMachine.ExecuteTransitionAsync(InputEvents.Discovered).ConfigureAwait(false);
                }
                else
                {
                    await stateMachine.ExecuteTransitionAsync(InputEvents.NonGdsDeviceDiscovered).ConfigureAwait(false);
                }
                if(!discoveredDeviceModel.IsDeviceHealthy())
                {
                    Log.Debug($"Device {DeviceId} not healthy");
                    await stateMachine.ExecuteTransitionAsync(InputEvents.Maintenance).ConfigureAwait(false);
                }
                else
                {
                    Log.Debug($"Device {DeviceId} healthy");
                    await stateMachine.ExecuteTransitionAsync(InputEvents.DeviceIsHealthy).ConfigureAwait(false);
                }
            }
            else
            {
                // SsdpBye leads to Offline from the registered states, except FirmwareUpdate,
                // which goes to WaitingForDevice with the search timer.
                await stateMachine.ExecuteTransitionAsync(InputEvents.SsdpBye).ConfigureAwait(false);
            }
        }

        public Task<IConnectionCommandResult<IGdsResponseForRestart>> Reboot()
        {
            Log.Info($"Reboot of {DeviceId} with connection state 2{State}");
            // force bypasses the state gate, so the reboot request is sent from any state, though
            // still after the authorization check with the factory password included. On success
            // Reboot moves ConnectionEstablished or FirmwareUpdate to WaitingForDevice with the
            // search timer, and Configuring to WaitingForDevice without it.
            return Reset(GdsRestartType.Reboot, InputEvents.Reboot, true);
        }

        public async Task RebootWithXmlRpcAsync(Action executeRebootWithXmlRpc)
        {
            // Detaches the live connection's handlers first, so the connection dropping during the
            // reboot does not reach the failure handler and move the state to Offline or
            // UnAuthorized. The Reboot transition runs before the caller's reboot action is
            // invoked.
            UnregisterConnectionException();
            await stateMachine.ExecuteTransitionAsync(InputEvents.Reboot).ConfigureAwait(false);
            executeRebootWithXmlRpc?.Invoke();
        }

        public Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> SetDeviceEntityName(string entityName)
        {
            // Writes the "AppDeviceName" key through SetDeviceConfig, with its short Configuring
            // wait and a DatapointReady transition on success.
            return SetDeviceConfig(new KeyValuePair<string, string>("AppDeviceName", entityName));
        }

        public Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> SetDeviceLogicalName(string logicalName)
        {
            return SetDeviceConfig(new KeyValuePair<string, string>("DeviceName", logicalName));
        }

        public Task<IConnectionCommandResult<IGdsResponseForGetLicenses>> GetRawLicenseFiles()
        {
            Log.Debug($"Fetching licenses from {DeviceId} with connection state {State}");
            return ExecuteCommandAsyncOnCondition(CanExecuteGeneralCommand,
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.GetLicenses(null, null, null),
                result => !result.HasError);
        }

        public Task<IConnectionCommandResult<IGdsResponseForRefreshLicenses>> RefreshLicensesOnDevice()
        {
            Log.Debug($"Fetching licenses from app shop for {DeviceId} with connection state {State}");
            return ExecuteCommandAsyncOnCondition(CanExecuteGeneralCommand,
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.RefreshLicenses(),
                result => !result.HasError);
        }

        /// <summary>
        ///     Restarts GDS on the device.
        /// </summary>
        /// <returns>A connection command result</returns>
        public Task<IConnectionCommandResult<IGdsResponseForRestart>> Reload()
        {
            Log.Info($"Reload of {DeviceId} with connection state {State}");
            return ExecuteCommandAsyncOnCondition(CanExecuteGeneralCommand,
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.Restart(GdsRestartType.Device),
                result => !result.HasError);
        }

        public async Task<IConnectionCommandResult<HttpClientResult>> SaveProject(IPhysicalDeviceModel device, Stream content,
            CancellationToken cancellationToken)
        {
            Log.Info($"SaveProject of {DeviceId} with connection state {State}");
            // The gate excludes Discovered, Offline, FirmwareUpdate, UnAuthorized and
            // WaitingForDevice without waiting, so Configuring and the commissioning states are
            // accepted. ChangeConfig is fired before the upload, moving ConnectionEstablished to
            // Configuring with a ready request. The HTTP result level alone decides Succeeded or
            // TransportLayerFailure.
            var result = await ExecuteCommandAsyncOnCondition(() => Task.FromResult(State != ConnectionState.Discovered &&
                                                                                    State != ConnectionState.Offline &&
                                                                                    State != ConnectionState.FirmwareUpdate &&
                                                                                    State != ConnectionState.UnAuthorized &&
                                                                                    State != ConnectionState.WaitingForDevice),
                r =>
                    new ConnectionCommandResult<HttpClientResult>(r,
                        !r.Level.Equals(ErrorLevel.Success)
                            ? ConnectionCommandResultState.TransportLayerFailure
                            : ConnectionCommandResultState.Succeeded),
                () => deviceDataStorageService.SaveProject(device, content, cancellationToken),
                _ => true,
                enterState: InputEvents.ChangeConfig).ConfigureAwait(false);

            // Substitutes an Error-level transport failure if no result object came back, so the
            // checks below can read Level.
            result = result ?? new ConnectionCommandResult<HttpClientResult>(new HttpClientResult(ErrorLevel.Error, string.Empty),
                         ConnectionCommandResultState.TransportLayerFailure);
            // On success the ready service waits for the device, and only a positive answer fires
            // DatapointReady. An Error-level failure fires ConnectionException, while other levels
            // and results whose Result is null leave the state as it is.
            if(result.Success)
            {
                if(await deviceReadyService.WaitForDeviceReadyAsync(GetCurrentConnection).ConfigureAwait(false))
                {
                    await stateMachine.ExecuteTransitionAsync(InputEvents.DatapointReady).ConfigureAwait(false);
                }
            }
            else if(result.Result != null)
            {
                if(ErrorLevel.Error.Equals(result.Result.Level))
                {
                    await stateMachine.ExecuteTransitionAsync(InputEvents.ConnectionException).ConfigureAwait(false);
                }
            }

            return result;
        }

        public Task<IConnectionCommandResult<IGdsResponseForSetValue>> SetDataPointValueAsync(string urn, string value)
        {
            // Addresses the data point by URN; the overload below sends a numeric id as its
            // string, e.g. 42 becomes "42".
            return SetDataPointValueAsync(gdsApi =>
                gdsApi.SetValueAsync(value, urn, GdsApiIdentificationType.Urn));
        }

        public Task<IConnectionCommandResult<IGdsResponseForSetValue>> SetDataPointValueAsync(int datapointId, string value)
        {
            return SetDataPointValueAsync(gdsApi =>
                gdsApi.SetValueAsync(value, $"{datapointId}", GdsApiIdentificationType.Id));
        }

        public Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> SetDeviceConfig(
            params KeyValuePair<string, string>[] deviceConfiguration)
        {
            // Waits up to readyDataPointWaitTimeout while Configuring and then writes with no
            // entry event. A successful response fires DatapointReady and an error response fires
            // OperationAborted.
            return SetDeviceConfigInternalAndWaitOnConfiguring(TimeSpan.FromMilliseconds(readyDataPointWaitTimeout), deviceConfiguration,
                InputEvents.None);
        }

        public Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> SetDeviceConfigAndWaitToGetReadyForCommissioning(
            params KeyValuePair<string, string>[] deviceConfiguration)
        {
            // Same write, but with up to ten minutes of waiting and OperationCompleted as the
            // entry event. That event moves PreCommissioning to CommissioningDownload, or
            // CommissioningDownload and FirmwareUpdate to Configuring, before the write is sent.
            return SetDeviceConfigAndWait(TimeSpan.FromMinutes(10), InputEvents.OperationCompleted, deviceConfiguration);
        }

        public async Task<FirmwareUpdateResult> UploadFirmwareAsync(IDevicePackage devicePackage, Uri deviceUrl,
            ICredentials credentials,
            IProgress progress)
        {
            Log.Info($"UploadFirmware of {DeviceId} with connection state {State}");

            // Only GDS devices get the Configuring wait. The checks below then answer
            // unauthorized, WaitingForDevice and offline devices with a result code instead of
            // throwing.
            if(deviceResolver.GetHasGds(DeviceId))
            {
                await WaitOnConfiguringDoneForTimeout().ConfigureAwait(false);
            }

            if(IsUnauthorized)
            {
                return Unauthorized;
            }

            if(State.Equals(ConnectionState.WaitingForDevice))
            {
                return Busy;
            }

            if(IsOffline)
            {
                return Offline;
            }

            // Maintenance moves ConnectionEstablished, Discovered, WaitingForDevice and
            // Configuring to FirmwareUpdate, with Discovered also starting ConnectAsync;
            // FirmwareUpdate stays where it is.
            await stateMachine.ExecuteTransitionAsync(InputEvents.Maintenance).ConfigureAwait(false);

            try
            {
                Log.Debug("Start upload firmware");
                var result = await xmlRpcFragmentedFirmwareMgmtService.UploadFirmwareAsync(deviceUrl, credentials, devicePackage, progress).ConfigureAwait(false);
                Log.Debug("FINISHED upload firmware");

                switch (result)
                {
                    // ResetNotRequired and ResetNeeded leave the state in Maintenance. Leaving it depends on
                    // a later event such as Reboot, DeviceIsHealthy or OperationCompleted.
                    case ResetNotRequired:
                        Log.Info($"Firmware update performed on {deviceUrl}, reset not required.");
                        break;
                    case UserCancelled:
                        Log.Info($"Firmware update canceled on {deviceUrl}.");
                        // Cancellation fires FirmwareUpdateFailure, which is registered only from
                        // FirmwareUpdate and leads to Offline.
                        await stateMachine.ExecuteTransitionAsync(InputEvents.FirmwareUpdateFailure).ConfigureAwait(false);
                        break;
                    case ResetNeeded:
                        Log.Info($"Firmware update performed on {deviceUrl}, reset pending.");
                        break;
                }

                return result;
            }
            catch(Exception exception)
            {
                Log.Error($"UploadFirmware failed with exception: {exception}. Inner Exception: {exception.InnerException}");
                // The failure transition runs before the exception is rethrown, so the state has
                // already been moved when the caller catches it.
                await stateMachine.ExecuteTransitionAsync(InputEvents.FirmwareUpdateFailure).ConfigureAwait(false);
                throw;
            }
        }

        /// <summary>
        ///     disconnect the DeviceConnection and deletes the password for the device
        /// </summary>
        [Obsolete("Use DisconnectAsync instead")]
        public async void Disconnect()
        {
            // async void, so callers can neither await it nor observe when it ends;
            // DisconnectAsync does the same work as a Task.
            Log.Info("Disconnect from " + DeviceId + ".");
            if (await CanExecuteGeneralCommand().ConfigureAwait(false))
            {
                await ExecuteCommandAsync(async () =>
                {
                    devicePasswordService.RemovePassword(DeviceId);
                    await connection.DisconnectAsync().ConfigureAwait(false);
                }, InputEvents.Disconnect).ConfigureAwait(false);
            }
        }

        public async Task DisconnectAsync()
        {
            Log.Info("Disconnect from " + DeviceId + ".");
            // Needs ConnectionEstablished or UnAuthorized and then passes the authorization check.
            // The stored password is removed before the connection is closed, and the Disconnect
            // event is registered only from ConnectionEstablished, leading to UnAuthorized.
            if (await CanExecuteGeneralCommand().ConfigureAwait(false))
            {
                await ExecuteCommandAsync(async () =>
                {
                    devicePasswordService.RemovePassword(DeviceId);
                    await connection.DisconnectAsync().ConfigureAwait(false);
                }, InputEvents.Disconnect).ConfigureAwait(false);
            }
        }

        public void ActivateReadyDpEvents()
        {
            // Called on connect, when a new connection's events are registered and in the
            // Configuring transitions, undoing DeactivateReadyDpEvents from commissioning.
            handleReadyDataPointTransitions = true;
        }

        public async Task ConnectAsync(bool showPasswordDialog = false)
        {
            // showPasswordDialog defaults to false, so no authorization check precedes the
            // attempt. Failures are signalled by exceptions that ExecuteCommandAsync turns into
            // transitions: UnauthorizedAccessException into AuthorizationException plus a
            // PasswordWrongEvent, DisconectedException into ConnectionException. Only a normal
            // return fires Connected, and that happens after the guard below has been disposed.
            await ExecuteCommandAsync(async () =>
            {
                using(connectionGuard?.Invoke(DeviceId))
                {
                    // ConfigureAwait(true) resumes on the captured context, unlike most awaits in
                    // this class.
                    var gdsApiSyncronizer = await GetOrCreateGdsApiConnectionAsync().ConfigureAwait(true);
                    if(gdsApiSyncronizer != null && gdsApiSyncronizer.IsUnauthorized)
                    {
                        Log.Info($"ConnectAsync to {DeviceId} failed cause gdsApiSync is unauthorized");
                        throw new UnauthorizedAccessException();
                    }
                    if(gdsApiSyncronizer == null || !gdsApiSyncronizer.IsConnected)
                    {
                        Log.Info(gdsApiSyncronizer == null
                            ? $"ConnectAsync to {DeviceId} failed cause gdsApiSync is null"
                            : $"ConnectAsync to {DeviceId} failed cause gdsApiSync is not connected");
                        throw new DisconectedException($"no gds api connection found for {DeviceId} - you must go to offline");
                    }

                    Log.Info($"Connected to {DeviceId}");
                    // Re-enables ready handling, so the Connected transition's read of data point
                    // 1002 can move Configuring on to ConnectionEstablished.
                    ActivateReadyDpEvents();
                }
            }, InputEvents.Connected, showPasswordDialog).ConfigureAwait(false);
        }

        protected virtual void RaiseDataPointValueEvent(IGdsEventForValueChanged valueChanged)
        {
            OnValueChanged?.Invoke(this, valueChanged);
        }

        protected virtual void OnUpdateEvent(ConnectionUpdateEventArgs e)
        {
            UpdateEvent?.Invoke(this, e);
        }

        private async Task<bool> CanExecuteInPreCommissioningCommand()
        {
            // Readable states pass at once. Otherwise it waits out Configuring and then also
            // accepts PreCommissioning, which the general gate rejects.
            if(IsReadable)
            {
                return true;
            }
            await WaitOnConfiguringDoneForTimeout().ConfigureAwait(false);
            return State.Equals(ConnectionState.ConnectionEstablished) || State.Equals(ConnectionState.PreCommissioning);
        }

        private Task<IConnectionCommandResult<IGdsResponseForSetValue>> SetDataPointValueAsync(
            Func<IGdsApiSynchronizer, Task<IGdsResponseForSetValue>> function)
        {
            Log.Info($"SetDataPointValue of {DeviceId} with connection state {State}");
            // Requires ConnectionEstablished or UnAuthorized and accepts any response as success,
            // so an error in the response fires no failure transition. Without a live connection,
            // function receives null, and the exception this raises takes the ConnectionException
            // path.
            return ExecuteCommandAsyncOnCondition(CanExecuteGeneralCommand,
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => function(GetCurrentConnection()), _ => true);
        }

        private Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> SetDeviceConfigAndWait(TimeSpan timeout,
            InputEvents inputEvent = InputEvents.ChangeConfig,
            params KeyValuePair<string, string>[] deviceConfiguration)
        {
            return SetDeviceConfigInternalAndWaitOnConfiguring(timeout, deviceConfiguration, inputEvent);
        }

        private IConnectionCommandResult<T> CreateResultFromImportedProjectResult<T>(T statusObject) where T : class, IGetProjectStatus
        {
            var connectionCommandResultState = ConnectionCommandResultState.ResourceUnavailable;
            // Success and VersionMismatch both count as success; None maps to an error and
            // NotCapable to CommunicationProhibited. The remaining statuses and a null object keep
            // ResourceUnavailable.
            switch (statusObject?.ImportStatus)
            {
                case ImportedProjectStatus.Success:
                case ImportedProjectStatus.VersionMismatch:
                    connectionCommandResultState = ConnectionCommandResultState.Succeeded;
                    break;
                case ImportedProjectStatus.None:
                    connectionCommandResultState = ConnectionCommandResultState.TransportLayerFailure;
                    break;
                case ImportedProjectStatus.NotCapable:
                    connectionCommandResultState = ConnectionCommandResultState.CommunicationProhibited;
                    break;
                case ImportedProjectStatus.ConnectionException:
                    break;
            }

            return new ConnectionCommandResult<T>(statusObject, connectionCommandResultState);
        }

        private Task GetValueAsEventIntern(int dataPointId)
        {
            // Used by the Connected transitions with data point 1002; the response is discarded
            // and only the republishing side effect remains.
            return GetValueAsEventIntern($"{dataPointId}", GdsApiIdentificationType.Id);
        }

        private async Task<IGdsResponseForGetValue> GetValueAsEventIntern(string identifierValue,
            GdsApiIdentificationType identificationType = GdsApiIdentificationType.Id, bool? internalValue = default,
            bool thrownExceptions = false)
        {
            // Without a live connection the null-coalescing fallback yields a completed null task,
            // so the method returns null instead of throwing.
            var gdsEvent = await (GetCurrentConnection()?.GetValueAsync(identifierValue, identificationType, internalValue, thrownExceptions) ??
                                  Task.FromResult<IGdsResponseForGetValue>(null)).ConfigureAwait(false);
            if(gdsEvent != null)
            {
                // The synthetic event has an empty old value, so the read is published as a change
                // from nothing to the current value.
                var gdsEventForValueChanged = new GdsEventForValueChanged
                {
                    Id = gdsEvent.Id,
                    Urn = gdsEvent.Urn,
                    Old = string.Empty,
                    New = gdsEvent.Value,
                    State = GdsEventForValueChangedParserV1.ParseState(gdsEvent.ValueState),
                    Error = gdsEvent.Error
                };

                // Error responses are returned but not published.
                // GdsApiSynchronizerOnDataPointValue is async void, so this call does not wait for
                // a ready transition it may start.
                if(!gdsEvent.HasError)
                {
                    GdsApiSynchronizerOnDataPointValue(this, gdsEventForValueChanged);
                }
            }

            return gdsEvent;
        }

        private async Task<IConnectionCommandResult<IGdsResponseForRestart>> ResetAndRemovePassword(GdsRestartType restartType,
            InputEvents transition)
        {
            var result = await Reset(restartType, transition).ConfigureAwait(false);
            // Null-safe: a null or unsuccessful result leaves the stored password in place.
            if(result?.Success == true)
            {
                devicePasswordService.RemovePassword(DeviceId);
            }

            return result;
        }

        private Task<IConnectionCommandResult<IGdsResponseForRestart>> Reset(GdsRestartType restartType, InputEvents transition,
            bool force = false)
        {
            // checkFactoryPassword is false only for FactoryReset and ConfigurationReset, so those
            // two skip the factory password check in CheckAuthorizationAsync while Reboot keeps
            // it. The transition fires only when the response has no error; a null response counts
            // as failure.
            return ExecuteCommandAsyncOnCondition(async () => { return force || await CanExecuteGeneralCommand().ConfigureAwait(false); },
                connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.Restart(restartType),
                result => result?.HasError == false, transition,
                checkFactoryPassword: restartType != GdsRestartType.FactoryReset && restartType !=
                                      GdsRestartType.ConfigurationReset);
        }

        private Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> SetDeviceConfigInternalAndWaitOnConfiguring(
            TimeSpan timeout, KeyValuePair<string, string>[] deviceConfiguration,
            InputEvents inputEvent = InputEvents.ChangeConfig)
        {
            // Throws synchronously on null or empty input because this method is not async, so the
            // exception reaches the caller before any Task exists.
            if(deviceConfiguration == null || !deviceConfiguration.Any())
            {
                throw new ArgumentException("no device configuration given");
            }

            Log.Info($"SetDeviceConfigInternalAndWaitOnConfiguring: dev id: {DeviceId} state: {State}");
            // The gate waits up to timeout for Configuring to end and then returns true in every
            // case, so the write is attempted in any state; only the authorization check or a
            // missing connection stops it.
            return ExecuteCommandAsyncOnCondition(async () =>
                {
                    await WaitOnConfiguringDoneForTimeout(timeout);
                    return true;
                }, connectionCommandResultFactory.CreateResultFromGdsResponse,
                () => GetCurrentConnection()?.SetDeviceConfigurationAsync(
                    deviceConfiguration.ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value)),
                result => !result.HasError, InputEvents.DatapointReady, inputEvent, onFailure: InputEvents.OperationAborted);
        }

        /// <summary>
        /// Waits only when the state is Configuring at entry, racing the 250 ms polling loop
        /// against a delay of timeout or readyDataPointWaitTimeout. With the default 2000 ms the
        /// wait ends on the first poll that finds ConnectionEstablished or after two seconds,
        /// roughly eight polls. A timeout is only logged, so callers recheck State themselves.
        /// </summary>
        private async Task WaitOnConfiguringDoneForTimeout(TimeSpan? timeout = null)
        {
            if(State.Equals(ConnectionState.Configuring))
            {
                var readyWaitTimeSpan = timeout ?? TimeSpan.FromMilliseconds(readyDataPointWaitTimeout);
                Log.Debug($"Device is in configuring state. Waiting for up to {readyWaitTimeSpan} for ready data point.");

                var inWaitForDeviceReadyTask = InWaitForDeviceReady();
                var timeoutTask = Task.Delay(readyWaitTimeSpan);

                if(await Task.WhenAny(inWaitForDeviceReadyTask, timeoutTask).ConfigureAwait(false) == timeoutTask)
                {
                    Log.Debug($"WaitForReadyIfConfiguring got a timeout with {State}");
                }
            }
            else
            {
                Log.Debug($"device is in {State}. won't wait...");
            }
        }

        private async Task InWaitForDeviceReady()
        {
            // Polls State every 250 ms and ends only on ConnectionEstablished; any other state,
            // Offline included, keeps it polling.
            while(true)
            {
                if(State == ConnectionState.ConnectionEstablished)
                {
                    break;
                }

                await Task.Delay(250).ConfigureAwait(false);
            }
        }

        private async Task<bool> CanExecuteGeneralCommand()
        {
            // After the Configuring wait only ConnectionEstablished and UnAuthorized pass. Letting
            // UnAuthorized through means the authorization check that follows in
            // ExecuteCommandAsyncOnCondition opens the password dialog.
            await WaitOnConfiguringDoneForTimeout().ConfigureAwait(false);
            return State.Equals(ConnectionState.ConnectionEstablished) || State.Equals(ConnectionState.UnAuthorized);
        }

        private async Task<bool> CanExecuteGetCommand(bool isImplicit = true)
        {
            // Readable states pass without waiting. After the Configuring wait a readable state
            // passes, and UnAuthorized passes only when isImplicit is false. Example: UnAuthorized
            // with isImplicit true gives false, with false gives true.
            if(IsReadable)
            {
                return true;
            }
            await WaitOnConfiguringDoneForTimeout().ConfigureAwait(false);
            return IsReadable || !isImplicit && State.Equals(ConnectionState.UnAuthorized);
        }

        private async Task<bool> CanExecuteInCommissioningCommand()
        {
            // Accepts CommissioningDownload as well as ConnectionEstablished after the Configuring
            // wait.
            await WaitOnConfiguringDoneForTimeout().ConfigureAwait(false);
            return State.Equals(ConnectionState.CommissioningDownload) || State.Equals(ConnectionState.ConnectionEstablished);
        }

        private async Task OnDataPointReadyValueAsync(IGdsEventForValueChanged datapointReadyValue)
        {
            // Only the value with id 1002, and only while handling is enabled, moves the state. A
            // New value that ToBool reads as true fires DatapointReady, which leads Configuring to
            // ConnectionEstablished; anything else fires DatapointNotReady, which leads
            // ConnectionEstablished back to Configuring.
            if(handleReadyDataPointTransitions && datapointReadyValue.Id == 1002)
            {
                await stateMachine.ExecuteTransitionAsync(datapointReadyValue.New.ToBool()
                    ? InputEvents.DatapointReady
                    : InputEvents.DatapointNotReady).ConfigureAwait(false);
            }
        }

        /// <summary>
        ///     Execute the given action and trigger the given input event.
        ///     These call checks for authorization or even shows the password dialog.
        ///     If connection is lost the connection state is changed to the device offline.
        /// </summary>
        private async Task<bool> ExecuteCommandAsync(Func<Task> action, InputEvents inputEvent = InputEvents.None, bool showPasswordDialog = true)
        {
            try
            {
                // Returns true only when the action and the transition both completed. With
                // showPasswordDialog false the check is skipped; a check that is not
                // AuthorizedAndReadable returns false without any transition.
                var authorized = !showPasswordDialog || (await CheckAuthorizationAsync().ConfigureAwait(false)).AuthorizedAndReadable;

                if(authorized)
                {
                    await action().ConfigureAwait(false);
                    // The transition fires after the action; if the action throws, inputEvent is
                    // skipped and a catch block fires its own event instead.
                    await stateMachine.ExecuteTransitionAsync(inputEvent).ConfigureAwait(false);
                    return true;
                }
            }
            catch(UnauthorizedAccessException exception)
            {
                Log.Info($"UnauthorizedAccessException of {DeviceId} with inner {exception.InnerException} - message {exception.Message}");
                await stateMachine.ExecuteTransitionAsync(InputEvents.AuthorizationException).ConfigureAwait(false);
                // Besides the AuthorizationException transition, failed authorization is published
                // through the aggregator as a PasswordWrongEvent for this device id.
                eventAggregator.GetEvent<PasswordWrongEvent>().Publish(new PasswordWrongEvent.EventArgs {DeviceId = DeviceId});
            }
            catch(Exception exception)
            {
                Log.Error($"ExecuteCommand triggers ConnectionException cause of {exception} with inner {exception.InnerException}");
                // Any other exception, including DisconectedException from ConnectAsync, is
                // treated as a lost connection.
                await stateMachine.ExecuteTransitionAsync(InputEvents.ConnectionException).ConfigureAwait(false);
            }

            return false;
        }

        /// <summary>
        ///     Execute the given asynchronous action encapsulated as Task if the given condition is true.
        ///     These call checks for authorization or even shows the password dialog.
        ///     If connection is lost the connection state is changed to the device offline.
        /// </summary>
        /// <returns>IConnectionCommandResult</returns>
        private async Task<IConnectionCommandResult<T>> ExecuteCommandAsyncOnCondition<T>(Func<Task<bool>> canExecute,
            Func<T, IConnectionCommandResult<T>> createReturnValue,
            Func<Task<T>> asyncAction,
            Func<T, bool> successCondition,
            InputEvents transitionOnSuccess = InputEvents.None,
            InputEvents enterState = InputEvents.None,
            bool showPasswordDialog = true,
            bool checkFactoryPassword = true, InputEvents onFailure = InputEvents.None)
        {
            // A false gate returns CommunicationProhibited without running anything. Exceptions
            // thrown by canExecute itself are outside the try and reach the caller.
            if(await canExecute().ConfigureAwait(false))
            {
                try
                {
                    // A refused authorization check ends here with UserCanceled if the dialog was
                    // canceled, otherwise CommunicationProhibited; no transition has fired yet.
                    if(showPasswordDialog)
                    {
                        var checkAuthorizationResult = await CheckAuthorizationAsync(checkFactoryPassword).ConfigureAwait(false);
                        if(!checkAuthorizationResult.AuthorizedAndReadable)
                        {
                            if(checkAuthorizationResult.Canceled)
                            {
                                return new ConnectionCommandResult<T>(ConnectionCommandResultState.UserCanceled);
                            }

                            return new ConnectionCommandResult<T>(ConnectionCommandResultState.CommunicationProhibited);
                        }
                    }

                    // The entry event fires before the action, e.g. ChangeConfig in SaveProject
                    // moves ConnectionEstablished to Configuring before the upload starts.
                    await stateMachine.ExecuteTransitionAsync(enterState).ConfigureAwait(false);
                    var returnValueFromAction = await asyncAction().ConfigureAwait(false);

                    // Exactly one follow-up runs: transitionOnSuccess when the test passes,
                    // onFailure when it is not None, otherwise CallAbortOperationIfNeeded.
                    // Example: UnpairAsync with an error response fires OperationAborted, moving
                    // ConnectionEstablished to Configuring.
                    if(successCondition(returnValueFromAction))
                    {
                        await stateMachine.ExecuteTransitionAsync(transitionOnSuccess).ConfigureAwait(false);
                    }
                    else if (!InputEvents.None.Equals(onFailure))
                    {
                        await stateMachine.ExecuteTransitionAsync(onFailure);
                    }
                    else
                    {
                        await CallAbortOperationIfNeeded(enterState).ConfigureAwait(false);
                    }

                    // The return value is built only from the action's result; the transitions
                    // above do not change what the caller receives.
                    return createReturnValue(returnValueFromAction);
                }
                catch(UnauthorizedAccessException exception)
                {
                    Log.Info($"UnauthorizedAccessException of {DeviceId} with inner {exception.InnerException} - message {exception.Message}");
                    // An authorization failure moves the state but, unlike ExecuteCommandAsync,
                    // publishes no PasswordWrongEvent.
                    await stateMachine.ExecuteTransitionAsync(InputEvents.AuthorizationException).ConfigureAwait(false);
                }
                catch(TaskCanceledException exception)
                {
                    // A cancellation is only logged and fires no transition, though an entry event
                    // has already fired. This catch has to precede the general one, because C#
                    // rejects a specific catch placed after catch(Exception).
                    Log.Warn($"ExecuteCommand catches TaskCanceledException {exception} with inner {exception.InnerException}");
                }
                catch(Exception exception)
                {
                    Log.Error($"ExecuteCommand triggers ConnectionException cause of {exception} with inner {exception.InnerException}");
                    await stateMachine.ExecuteTransitionAsync(InputEvents.ConnectionException).ConfigureAwait(false);
                }
            }

            // Every catch above falls through to here, so callers get CommunicationProhibited both
            // for a refused gate and for a failure during execution.
            return new ConnectionCommandResult<T>(ConnectionCommandResultState.CommunicationProhibited);
        }

        private Task CallAbortOperationIfNeeded(InputEvents enterState)
        {
            // Fires OperationAborted only when an entry event had been fired and the state is not
            // Configuring; a Configuring state is left to the ready-value handling.
            if(!InputEvents.None.Equals(enterState) && !ConnectionState.Configuring.Equals(State))
            {
                Log.Info($"Initial transition was {enterState} raising {InputEvents.OperationAborted}");
                return stateMachine.ExecuteTransitionAsync(InputEvents.OperationAborted);
            }

            return Task.CompletedTask;
        }

        private async void GdsApiConnectionOnConnectionFailureEventAsync(object sender, EventArgs eventArgs)
        {
            // Runs on the connection's ConnectionFailureEvent. The sender's IsUnauthorized picks
            // AuthorizationException over ConnectionException; only after that transition are the
            // handlers removed and the field cleared, so the next ConnectAsync builds a new
            // connection.
            var apiConnection = (IGdsApiSynchronizer) sender;
            Log.Info($"GdsApiConnectionOnConnectionFailureEvent triggers ConnectionException with connection {apiConnection}");
            await stateMachine.ExecuteTransitionAsync(apiConnection.IsUnauthorized
                ? InputEvents.AuthorizationException
                : InputEvents.ConnectionException).ConfigureAwait(false);
            UnregisterAllConnectionEvents(apiConnection);
            connection = null;
        }

        private void RegisterConnectionEvents(
            IGdsApiSynchronizer gdsApiSynchronizer)
        {
            // Ready handling is re-enabled before subscribing, so the first value events of a new
            // connection can move the state; UnregisterAllConnectionEvents removes the same five
            // handlers.
            ActivateReadyDpEvents();
            gdsApiSynchronizer.ConnectionFailureEvent += GdsApiConnectionOnConnectionFailureEventAsync;
            gdsApiSynchronizer.OnValueChanged += GdsApiSynchronizerOnDataPointValue;
            gdsApiSynchronizer.OnProjectConfigurationChanged += GdsApiSynchronizerOnProjectConfigurationChanged;
            gdsApiSynchronizer.OnDeviceConfigurationChanged += GdsApiSynchronizerOnDeviceConfigurationChanged;
            gdsApiSynchronizer.OnSubDeviceConfigurationChanged += GdsApiSynchronizerOnSubDeviceConfigurationChanged;
        }

        private void UnregisterAllConnectionEvents(IGdsApiConnection apiConnection)
        {
            // Accepts null, which happens when CreateConnection throws before a connection exists.
            if(apiConnection != null)
            {
                apiConnection.ConnectionFailureEvent -= GdsApiConnectionOnConnectionFailureEventAsync;
                apiConnection.OnValueChanged -= GdsApiSynchronizerOnDataPointValue;
                apiConnection.OnProjectConfigurationChanged -= GdsApiSynchronizerOnProjectConfigurationChanged;
                apiConnection.OnDeviceConfigurationChanged -= GdsApiSynchronizerOnDeviceConfigurationChanged;
                apiConnection.OnSubDeviceConfigurationChanged -= GdsApiSynchronizerOnSubDeviceConfigurationChanged;
            }
        }

        private void DeactivateReadyDpEvents()
        {
            Log.Debug(string.Empty);
            handleReadyDataPointTransitions = false;
        }

        private async void GdsApiSynchronizerOnDataPointValue(object sender, IGdsEventForValueChanged valueChanged)
        {
            // Ready handling is awaited before OnValueChanged is raised, so subscribers see the
            // state after any ready transition.
            await OnDataPointReadyValueAsync(valueChanged).ConfigureAwait(false);
            RaiseDataPointValueEvent(valueChanged);
        }

        private async Task<IGdsApiSynchronizer> GetOrCreateGdsApiConnectionAsync()
        {
            // Reuses the stored connection only while it reports IsConnected; a stored but
            // disconnected one is replaced.
            if(GetCurrentConnection() != null)
            {
                return GetCurrentConnection();
            }

            IGdsApiSynchronizer newConnection = null;
            try
            {
                Log.Debug("Creating connection for device with DeviceId: " + DeviceId);
                newConnection = connectionFactory.CreateConnection(DeviceId);
                // Handlers are attached before ConnectAsync, so failures and values raised during
                // the connect already reach this instance.
                RegisterConnectionEvents(newConnection);
                // A false return discards the new connection, and since the field is overwritten
                // below, a failed attempt leaves connection null.
                if (!await newConnection.ConnectAsync(DeviceId).ConfigureAwait(false))
                {
                    newConnection = null;
                }
            }
            catch(Exception exception)
            {
                // An exception during creation or connect detaches the handlers and logs only the
                // message; the caller gets null, which ConnectAsync turns into
                // DisconectedException.
                UnregisterAllConnectionEvents(newConnection);
                newConnection = null;
                Log.ErrorFormat("Connection to {0} failed: {1}", DeviceId, exception.Message);
            }

            connection = newConnection;
            return newConnection;
        }

        private void GdsApiSynchronizerOnSubDeviceConfigurationChanged()
        {
            OnSubDeviceConfigurationChanged?.Invoke();
            // Sub-device changes also raise UpdateEvent with SubDeviceConfigurationChanged, unlike
            // device and project configuration changes.
            OnUpdateEvent(new ConnectionUpdateEventArgs(ConnectionUpdateEventArgs.UpdateEnum.SubDeviceConfigurationChanged));
        }

        private void GdsApiSynchronizerOnDeviceConfigurationChanged()
        {
            OnDeviceConfigurationChanged?.Invoke();
        }

        private void GdsApiSynchronizerOnProjectConfigurationChanged()
        {
            OnProjectConfigurationChanged?.Invoke();
        }

        private async Task<IApplicationCommandResult<T>> TryGetApplicationEvent<T>(IConnectionCommandResult<IGdsResponseForGetApplicationEvent> commandResult)
        {
            try
            {
                // Only a successful request is followed by the wait, and GetApplicationEvent
                // receives the request's response to find the matching event. If the connection is
                // gone by then, the exception lands in the general catch.
                if(commandResult.Success)
                {
                    Log.Debug($"Waiting for application event {commandResult} of {typeof(T)} for deviceId {DeviceId}");
                    return new ConnectionCommandResultFactory.ApplicationCommandResult<T>(await GetCurrentConnection().GetApplicationEvent<T>(commandResult.Result).ConfigureAwait(false));
                }

                Log.Debug($"Request for application event {commandResult} was not successful. No corresponding application event {typeof(T)} will be retrieved for deviceId {DeviceId}");
            }
            catch(TimeoutException exception)
            {
                // Timeouts and all other exceptions are logged at debug level only and end in the
                // default-valued result below.
                Log.Debug($"No GDS Application event received within expected time: {nameof(IGdsApiConnection.GetApplicationEvent)} for {typeof(T)} - deviceId {DeviceId}", exception);
            }
            catch(Exception exception)
            {
                Log.Debug($"failed to execute {nameof(IGdsApiConnection.GetApplicationEvent)} for {typeof(T)} - deviceId {DeviceId}", exception);
            }

            return new ConnectionCommandResultFactory.ApplicationCommandResult<T>(default(T));
        }
        private IGdsApiSynchronizer GetCurrentConnection()
        {
            // A stored connection that no longer reports IsConnected is treated as absent, which
            // callers handle with ?. or null checks.
            return connection != null && connection.IsConnected ? connection : null;
        }

        private void RefreshIpString()
        {
            // The order of checks decides the text: unpaired gives "---", WaitingForDevice the
            // searching text, and any state other than Offline the resolved IP when the resolver
            // returns info. Everything else, a resolver exception included, gives the
            // not-available text; State is read when IpString is first read.
            ipaddressString = new Lazy<string>(() =>
            {
                try
                {
                    if(!IsPaired)
                    {
                        return "---";
                    }

                    if(State.Equals(ConnectionState.WaitingForDevice))
                    {
                        return Resources.Resources.Searching;
                    }

                    if(!State.Equals(ConnectionState.Offline))
                    {
                        Log.Debug("RefreshIpString:");
                        var descriptionUrl = deviceResolver?.GetDeviceConnectionInfo(DeviceId);
                        if(descriptionUrl != null)
                        {
                            return descriptionUrl.IpAddress.ToString();
                        }
                    }
                }
                catch(DeviceResolverException)
                {
                }

                return Resources.Resources.DeviceNotAvailableIpAddressText;
            });
            // Raises a change for IpString so readers fetch the new lazy value.
            OnPropertyChanged(nameof(IpString));
        }

        private ITimer SetupWaitingForDeviceTimer(ITimer timer)
        {
            // Three minutes is 180 000 ms; TimerOnElapsed stops the timer after one firing.
            timer.Interval = TimeSpan.FromMinutes(3).TotalMilliseconds;
            timer.Elapsed += TimerOnElapsed;
            return timer;
        }

        /// <summary>
        /// Each entry names the event, the source state, the target state and an output action
        /// built by OutputFunction; OutputFunction() without an argument does nothing. The
        /// Connected entries from Discovered and UnAuthorized both lead to Configuring and read
        /// data point 1002, whose value can complete the step to ConnectionEstablished.
        /// </summary>
        private void InitializeStateMachine()
        {
            // ConnectionState.Discovered
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.ConnectionException, ConnectionState.Discovered,
                ConnectionState.Offline, OutputFunction()));
            // An AuthorizationException from Discovered leads to UnAuthorized; ConnectionException
            // and SsdpBye lead to Offline.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.AuthorizationException, ConnectionState.Discovered,
                ConnectionState.UnAuthorized, OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.SsdpBye, ConnectionState.Discovered,
                ConnectionState.Offline, OutputFunction()));
            // Connecting from Discovered goes through Configuring: the output reads data point
            // 1002, and its value decides whether DatapointReady follows.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Connected, ConnectionState.Discovered,
                ConnectionState.Configuring,
                OutputFunction(() => GetValueAsEventIntern(1002))));
            // Maintenance from Discovered enters FirmwareUpdate and starts ConnectAsync, whose
            // Connected event keeps the state in FirmwareUpdate.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Maintenance, ConnectionState.Discovered,
                ConnectionState.FirmwareUpdate,
                OutputFunction(() => ConnectAsync())));

            // ConnectionState.ConnectionEstablished
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.ChangeIp, ConnectionState.ConnectionEstablished,
                ConnectionState.WaitingForDevice,
                OutputFunction(() =>
                    {
                        StartSearchingTimer();
                        return Task.CompletedTask;
                    }
                )));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.ConnectionException, ConnectionState.ConnectionEstablished,
                ConnectionState.Offline, OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.SsdpBye, ConnectionState.ConnectionEstablished,
                ConnectionState.Offline, OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.AuthorizationException, ConnectionState.ConnectionEstablished,
                ConnectionState.UnAuthorized, OutputFunction()));
            // Disconnect leads to UnAuthorized rather than Offline; DisconnectAsync has removed
            // the stored password by then.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Disconnect, ConnectionState.ConnectionEstablished,
                ConnectionState.UnAuthorized, OutputFunction()));
            // Reboot, like ChangeIp and the two resets, leaves for WaitingForDevice with the
            // three-minute search timer; rediscovery stops it and Timeout turns the search into
            // Offline.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Reboot, ConnectionState.ConnectionEstablished,
                ConnectionState.WaitingForDevice,
                OutputFunction(() =>
                    {
                        StartSearchingTimer();
                        return Task.CompletedTask;
                    }
                )));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Maintenance, ConnectionState.ConnectionEstablished,
                ConnectionState.FirmwareUpdate, OutputFunction()));
            // Commissioning starts only from ConnectionEstablished and switches off ready-value
            // handling on the way into PreCommissioning.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.CommissioningStarted, ConnectionState.ConnectionEstablished,
                ConnectionState.PreCommissioning,
                OutputFunction(() =>
                    {
                        DeactivateReadyDpEvents();
                        return Task.CompletedTask;
                    }
                )));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.FactoryReset, ConnectionState.ConnectionEstablished,
                ConnectionState.WaitingForDevice,
                OutputFunction(() =>
                {
                    StartSearchingTimer();
                    return Task.CompletedTask;
                }
                )));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.ConfigurationReset, ConnectionState.ConnectionEstablished,
                ConnectionState.WaitingForDevice,
                OutputFunction(() =>
                {
                    StartSearchingTimer();
                    return Task.CompletedTask;
                }
                )));
            // ChangeConfig and OperationAborted drop to Configuring and start a ready request;
            // DatapointNotReady drops to Configuring without one.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.ChangeConfig, ConnectionState.ConnectionEstablished,
                ConnectionState.Configuring,
                OutputFunction(CheckIfDeviceGettingReadyAsync)));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.DatapointNotReady, ConnectionState.ConnectionEstablished,
                ConnectionState.Configuring, OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.OperationAborted, ConnectionState.ConnectionEstablished,
                ConnectionState.Configuring, OutputFunction(CheckIfDeviceGettingReadyAsync)));

            // ConnectionState.WaitingForDevice
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Discovered, ConnectionState.WaitingForDevice,
                ConnectionState.Discovered,
                OutputFunction(() =>
                    {
                        // Stopping the timer before reconnecting means no search Timeout arrives
                        // after the device has been found.
                        StopSearchingTimer();
                        return ConnectAsync();
                    }
                )));
            // A non-GDS device found while searching only returns to Discovered, with no timer
            // stop and no connect.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.NonGdsDeviceDiscovered, ConnectionState.WaitingForDevice, ConnectionState.Discovered, OutputFunction()));
            // A search without rediscovery within three minutes ends in Offline.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Timeout, ConnectionState.WaitingForDevice,
                ConnectionState.Offline, OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Maintenance, ConnectionState.WaitingForDevice,
                ConnectionState.FirmwareUpdate, OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.OperationAborted, ConnectionState.WaitingForDevice,
                ConnectionState.Configuring, OutputFunction(CheckIfDeviceGettingReadyAsync)));

            // ConnectionState.FirmwareUpdate
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Discovered, ConnectionState.FirmwareUpdate,
                ConnectionState.FirmwareUpdate,
                OutputFunction(() =>
                    {
                        // In FirmwareUpdate a GDS announcement reconnects only if no live
                        // connection exists; the state stays FirmwareUpdate either way.
                        if(GetCurrentConnection() == null)
                        {
                            Log.Debug("Re-Connecting during Firmwareupdate");
                            return ConnectAsync();
                        }

                        Log.Debug("Skip Connecting during Firmwareupdate");
                        return Task.CompletedTask;
                    }
                )));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.NonGdsDeviceDiscovered, ConnectionState.FirmwareUpdate, ConnectionState.Discovered, OutputFunction()));
            // DeviceIsHealthy is registered only here: a healthy announcement ends the firmware
            // update by returning to Discovered and reconnecting.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.DeviceIsHealthy, ConnectionState.FirmwareUpdate,
                ConnectionState.Discovered,
                OutputFunction(() => ConnectAsync())));
            // Reconnecting during the update keeps FirmwareUpdate instead of entering Configuring
            // as Connected does from Discovered.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Connected, ConnectionState.FirmwareUpdate,
                ConnectionState.FirmwareUpdate,
                OutputFunction(() =>
                    {
                        Log.Debug("Connection re-establsihed during firmware update");
                        return Task.CompletedTask;
                    }
                )));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.FirmwareUpdateFailure, ConnectionState.FirmwareUpdate,
                ConnectionState.Offline,
                OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.ConnectionException, ConnectionState.FirmwareUpdate,
                ConnectionState.Offline, OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Maintenance, ConnectionState.FirmwareUpdate,
                ConnectionState.FirmwareUpdate, OutputFunction()));
            // Reboot and SsdpBye during the update both lead to WaitingForDevice with the search
            // timer.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Reboot, ConnectionState.FirmwareUpdate,
                ConnectionState.WaitingForDevice,
                OutputFunction(() =>
                    {
                        StartSearchingTimer();
                        return Task.CompletedTask;
                    }
                )));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.SsdpBye, ConnectionState.FirmwareUpdate,
                ConnectionState.WaitingForDevice,
                OutputFunction(() =>
                    {
                        StartSearchingTimer();
                        return Task.CompletedTask;
                    }
                )));
            // Completing the firmware operation moves on to Configuring with a ready request.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.OperationCompleted, ConnectionState.FirmwareUpdate,
                ConnectionState.Configuring,
                OutputFunction(CheckIfDeviceGettingReadyAsync)));

            // ConnectionState.UnAuthorized
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Connected, ConnectionState.UnAuthorized,
                ConnectionState.Configuring,
                OutputFunction(() => GetValueAsEventIntern(1002))));
            // Connection or SSDP loss from UnAuthorized leads to Offline, and a repeated
            // AuthorizationException keeps the state.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.ConnectionException, ConnectionState.UnAuthorized,
                ConnectionState.Offline, OutputFunction()));
            stateMachine.AddTransition(
                transitionFactory.Create(InputEvents.AuthorizationException, ConnectionState.UnAuthorized, ConnectionState.UnAuthorized, OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.SsdpBye, ConnectionState.UnAuthorized,
                ConnectionState.Offline, OutputFunction()));

            // ConnectionState.Offline
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Discovered, ConnectionState.Offline,
                ConnectionState.Discovered,
                OutputFunction(() => ConnectAsync())));
            // From Offline a GDS announcement reconnects, while a non-GDS one only moves to
            // Discovered.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.NonGdsDeviceDiscovered, ConnectionState.Offline, ConnectionState.Discovered, OutputFunction()));

            // ConnectionState.Configuring
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.ConnectionException, ConnectionState.Configuring,
                ConnectionState.Offline, OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.SsdpBye, ConnectionState.Configuring,
                ConnectionState.Offline, OutputFunction()));
            // Timeout while Configuring keeps the state and retries through
            // StartTimerForReadyDatapointRetry, a loop that ends when DatapointReady or another
            // event leaves Configuring.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Timeout, ConnectionState.Configuring,
                ConnectionState.Configuring,
                OutputFunction(StartTimerForReadyDatapointRetry)));
            // OperationAborted while Configuring re-enables ready handling before a fresh ready
            // request.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.OperationAborted, ConnectionState.Configuring,
                ConnectionState.Configuring,
                OutputFunction(() =>
                    {
                        ActivateReadyDpEvents();
                        return CheckIfDeviceGettingReadyAsync();
                    }
                )));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Reboot, ConnectionState.Configuring,
                ConnectionState.WaitingForDevice, OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Maintenance, ConnectionState.Configuring,
                ConnectionState.FirmwareUpdate, OutputFunction()));
            // The only entry whose target is ConnectionEstablished; it re-enables ready handling
            // and raises UpdateEvent with Ready.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.DatapointReady, ConnectionState.Configuring,
                ConnectionState.ConnectionEstablished,
                OutputFunction(() =>
                {
                    ActivateReadyDpEvents();
                    OnUpdateEvent(new ConnectionUpdateEventArgs(ConnectionUpdateEventArgs.UpdateEnum.Ready));
                    return Task.CompletedTask;
                })));

            // ConnectionState.PreCommissioning
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.ConnectionException, ConnectionState.PreCommissioning,
                ConnectionState.Offline, OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.SsdpBye, ConnectionState.PreCommissioning,
                ConnectionState.Offline, OutputFunction()));
            // Timeout or OperationAborted in PreCommissioning fall back to Configuring with a
            // ready request; only OperationCompleted advances to CommissioningDownload.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.Timeout, ConnectionState.PreCommissioning,
                ConnectionState.Configuring, OutputFunction(CheckIfDeviceGettingReadyAsync)));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.OperationAborted, ConnectionState.PreCommissioning,
                ConnectionState.Configuring,
                OutputFunction(CheckIfDeviceGettingReadyAsync)));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.OperationCompleted, ConnectionState.PreCommissioning,
                ConnectionState.CommissioningDownload,
                OutputFunction()));

            // ConnectionState.CommissioningDownload
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.OperationCompleted, ConnectionState.CommissioningDownload,
                ConnectionState.Configuring, OutputFunction(CheckIfDeviceGettingReadyAsync)));
            // Whether the download completes or aborts, CommissioningDownload returns to
            // Configuring with a ready request.
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.OperationAborted, ConnectionState.CommissioningDownload,
                ConnectionState.Configuring, OutputFunction(CheckIfDeviceGettingReadyAsync)));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.ConnectionException, ConnectionState.CommissioningDownload,
                ConnectionState.Offline, OutputFunction()));
            stateMachine.AddTransition(transitionFactory.Create(InputEvents.SsdpBye, ConnectionState.CommissioningDownload,
                ConnectionState.Offline, OutputFunction()));

            // Recomputes the flags once the table is complete, for the machine's initial state.
            StateChanged();
        }

        private void ObserveStateMachine()
        {
            // Watches the machine's CurrentState property; each change recomputes the flags and
            // raises change events through SetStateAndNotify.
            var statePropertyObserver = PropertyObserverFactory.CreateStatic(stateMachine, "CurrentState",
                _ => { SetStateAndNotify(); });
            statePropertyObserver.Register(this);
        }

        private async Task StartTimerForReadyDatapointRetry()
        {
            Log.Debug($"pending req: {pendingReadyDatapointRequest}");
            // Reuses a pending delegate if one exists; otherwise it builds one whose success
            // callback fires DatapointReady and whose timeout callback clears the field and fires
            // Timeout. Timeout in Configuring leads back here, so each timed-out request is
            // followed by a new one: request, timeout, field null, Timeout, Configuring, this
            // method, new request.
            pendingReadyDatapointRequest =
                pendingReadyDatapointRequest ?? (() =>
                    deviceReadyService.RequestDatapointReadyValueAsync(GetCurrentConnection(),
                        DataPointReadyAsync,
                        () =>
                        {
                            Log.Debug("executing TIMEOUT");
                            pendingReadyDatapointRequest = null;
                            return DataPointReadyTimeoutTransitionAsync();
                        }));

            Log.Debug("executing RequestDatapointReadyValueAsync2");
            await pendingReadyDatapointRequest().ConfigureAwait(false);
        }

        private Task CheckIfDeviceGettingReadyAsync()
        {
            // First ready request for transitions into Configuring; its timeout fires Timeout
            // directly, which hands further retries to StartTimerForReadyDatapointRetry.
            // GetCurrentConnection is evaluated now and may be null.
            return deviceReadyService.RequestDatapointReadyValueAsync(GetCurrentConnection(), DataPointReadyAsync,
                DataPointReadyTimeoutTransitionAsync);
        }

        private Func<Task> OutputFunction(Func<Task> getTask = null)
        {
            // getTask is called on each run of the returned action, not when the table is built; a
            // null getTask yields an action that finishes without doing anything.
            return async () =>
            {
                if(getTask != null)
                {
                    await getTask().ConfigureAwait(false);
                }
            };
        }

        private void SetStateAndNotify()
        {
            // Flags are recomputed before any events, so handlers of the state change read flags
            // that already match the new state.
            StateChanged();

            RaisePropertyChangedEvents();
        }

        private void StateChanged()
        {
            // Each flag is derived from State through DeviceConnectionStateSemantic; the IP text
            // is reset last.
            IsOffline = DeviceConnectionStateSemantic.GetIsOffline(State);
            IsUnauthorized = DeviceConnectionStateSemantic.GetIsUnauthorized(State);
            IsPreCommissioning = DeviceConnectionStateSemantic.GetIsPreCommissioning(State);
            IsCommissioning = DeviceConnectionStateSemantic.GetIsCommissioning(State);
            IsConnected = DeviceConnectionStateSemantic.GetIsConnected(State);
            IsReadable = DeviceConnectionStateSemantic.GetIsReadable(State);
            IsConfiguring = DeviceConnectionStateSemantic.GetIsConfiguring(State);
            IsWaitingForDevice = DeviceConnectionStateSemantic.GetIsWaiting(State);
            IsGdsConnectionAvailable = DeviceConnectionStateSemantic.GetIsGdsConnectionAvailable(State);

            RefreshIpString();
            Log.Debug(State);
        }

        private void RaisePropertyChangedEvents()
        {
            RaiseBufferedDeferredChangeEvents();
            OnPropertyChanged(nameof(State));
            OnPropertyChanged(nameof(LocalizedState));
            // UpdateEvent with ConnectionLost is raised each time this runs while the state is not
            // readable, whatever the previous state was.
            if(!IsReadable)
            {
                OnUpdateEvent(new ConnectionUpdateEventArgs(ConnectionUpdateEventArgs.UpdateEnum.ConnectionLost));
            }
        }

        private void StartSearchingTimer()
        {
            waitingForDeviceTimer.Start();
        }

        private void StopSearchingTimer()
        {
            waitingForDeviceTimer.Stop();
        }

        private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            Log.Debug("timeout occurred");
            // Timeout is raised and the timer stopped, so each StartSearchingTimer yields one
            // firing after three minutes; Timeout leads WaitingForDevice to Offline and also
            // applies in Configuring or PreCommissioning if the state has moved there.
            stateMachine.ExecuteTransitionAsync(InputEvents.Timeout);
            ((ITimer)sender).Stop();
        }

        private void UnregisterConnectionException()
        {
            // Detaches the handlers only from a live connection; the field itself stays set.
            var apiConnection = GetCurrentConnection();
            UnregisterAllConnectionEvents(apiConnection);
        }

        /// <summary>
        /// Result of CheckAuthorizationAsync: Canceled is true only when the password dialog check
        /// returned null, and AuthorizedAndReadable reflects the state after that check.
        /// </summary>
        [SuppressMessage("ReSharper", "AutoPropertyCanBeMadeGetOnly.Local")]
        private class CheckAuthorizationResult : ICheckAuthorizationResult
        {
            public bool AuthorizedAndReadable { get; set; }
            public bool Canceled { get; set; }
        }
    }
}
