/*
 * Wraps an IGdsApi client and turns its callback-based request and response traffic into Tasks.
 * Each outgoing request first gets a pending task in a task service, then is sent, and the
 * client's OnResponse events complete those tasks. Application events go to a second task service
 * with a longer timeout, keyed by request id. Connecting subscribes to the client's events, waits
 * on a completion source that OnConnect or OnError sets, then registers the application and sets
 * the XML message format. Two caches of configuration tasks, guarded by syncObject, are cleared
 * when the client reports configuration changes.
 */
namespace Selsatia.Sollemex.Core.GdsApi
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security;
    using System.Threading.Tasks;

    using Autofac;
    using Contracts.Device;
    using Contracts.Discovery;
    using Contracts.GdsApi;
    using Contracts.GdsApi.Events;
    using Contracts.GdsApi.Requests;
    using Contracts.GdsApi.Responses;
    using Interfaces.GdsApi;
    using log4net;
    using Requests;
    using Responses;
    using Universal.Logging;

    /// <summary>
    ///     Represents a Gds-Api-Synchronizer using a <see cref="IGdsApi" />.
    /// </summary>
    /// <inheritdoc cref="IGdsApiSynchronizer" />
    public class GdsApiSynchronizer : IGdsApiSynchronizer
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GdsApiSynchronizer));

        /// <summary>
        /// The response timeout in minutes
        /// </summary>
        private const double ResponseTimeout = 2;

        /// <summary>
        /// The absolute subscription timeout in minutes.
        /// </summary>
        private const double ApplicationEventTimeout = 10;

        /// <summary>
        ///     The connect completion source. Do not move, somehow I would need to set the default value to RunContinuationsAsynchronously for a new instance to avoid vs complaints
        ///     , but I also want to have the possibility to set the instance via DI
        /// </summary>
        private readonly TaskCompletionSource<bool> connectCompletionSource;

        /// <summary>
        /// The GDS client
        /// </summary>
        private readonly IGdsApi client;

        /// <summary>
        /// The device resolver
        /// </summary>
        private readonly IDeviceResolver deviceResolver;

        /// <summary>
        /// The container
        /// </summary>
        private readonly Lazy<IComponentContext> container;

        /// <summary>
        /// The GDS API synchronizer task service
        /// </summary>
        private readonly IGdsApiSynchronizerTaskService gdsApiSynchronizerTaskService;

        /// <summary>
        /// The GDS API application event synchronizer task service
        /// </summary>
        private readonly IGdsApiSynchronizerTaskService gdsApiApplicationEventSynchronizerTaskService;

        /// <summary>
        /// The synchronize object
        /// </summary>
        private readonly object syncObject = new object();

        /// <summary>
        /// The configuration from device cache dictionary
        /// </summary>
        private readonly Dictionary<GdsRequestToGetConfiguration, Task<IGdsResponseForGetConfigurationFromDevice>>
            configurationFromDeviceCacheDictionary =
                new Dictionary<GdsRequestToGetConfiguration, Task<IGdsResponseForGetConfigurationFromDevice>>();

        /// <summary>
        /// The device configuration IPC cache dictionary
        /// </summary>
        private readonly Dictionary<GdsRequestToGetDeviceConfiguration, Task<IGdsResponseForGetDeviceConfiguration>>
            deviceConfigurationIpcCacheDictionary =
                new Dictionary<GdsRequestToGetDeviceConfiguration, Task<IGdsResponseForGetDeviceConfiguration>>();

        /// <summary>
        /// OnValueChanged, OnShutDown and OnStateChanged are raised synchronously on the client's
        /// callback with the client as sender, while the three configuration Actions are started
        /// through Task.Run.
        /// </summary>
        public event EventHandler<IGdsEventForValueChanged> OnValueChanged;
        public event Action OnProjectConfigurationChanged;
        public event Action OnDeviceConfigurationChanged;
        public event Action OnSubDeviceConfigurationChanged;
        public event EventHandler<IGdsEventForShutDown> OnShutDown;
        public event EventHandler<IGdsEventForStateChanged> OnStateChanged;

        /// <inheritdoc />
        public event EventHandler<EventArgs> ConnectionFailureEvent;

        /// <summary>
        /// Set at the start of each Connect call, before the connection info is resolved, so it
        /// holds the id even when the attempt is aborted.
        /// </summary>
        public string DeviceId { get; private set; }

        /// <inheritdoc />
        public bool IsConnected => client?.IsConnected ?? false;

        /// <summary>
        /// Reset to false by every connect attempt and set to true only by OnError on an
        /// UnauthorizedAccessException.
        /// </summary>
        public bool IsUnauthorized { get; private set; }

        /// <inheritdoc />
        public bool ConnectedWithAuthorizationHeader => (client?.IsConnected ?? false) && client.ConnectedWithAuthorizationHeader;

        /// <param name="client">GDS client to wrap</param>
        /// <param name="deviceResolver">The device resolver</param>
        /// <param name="gdsApiSynchronizerTaskServiceCreateFunc">Function for creation of the <see cref="IGdsApiSynchronizerTaskService" /></param>
        /// <param name="container"></param>
        /// <param name="connectCompletionSource">Provide a default object instance that will be filled during connect</param>
        public GdsApiSynchronizer(IGdsApi client, IDeviceResolver deviceResolver,
            Func<double, IGdsApiSynchronizerTaskService> gdsApiSynchronizerTaskServiceCreateFunc, Lazy<IComponentContext> container, TaskCompletionSource<bool> connectCompletionSource = null)
        {
            //set the connect completer: prefer, use the given instance over always using a new instance
            this.connectCompletionSource = connectCompletionSource ?? new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            this.deviceResolver = deviceResolver;

            this.container = container;

            // The factory receives milliseconds: 2 minutes gives 120000 for ordinary
            // request/response tasks.
            gdsApiSynchronizerTaskService =
                gdsApiSynchronizerTaskServiceCreateFunc.Invoke(TimeSpan.FromMinutes(ResponseTimeout).TotalMilliseconds);

            // 10 minutes gives 600000 for application-event tasks, which are served by their own
            // task service instance.
            gdsApiApplicationEventSynchronizerTaskService =
                gdsApiSynchronizerTaskServiceCreateFunc.Invoke(TimeSpan.FromMinutes(ApplicationEventTimeout).TotalMilliseconds);

            // No client events are subscribed here; that happens only in ConnectToGdsAsync.
            this.client = client;
        }

        /// <summary>
        /// Blocks the caller until the whole connect sequence has finished, and rethrows if the
        /// completion source was faulted. A true result only means an attempt was made; IsConnected
        /// and IsUnauthorized tell the outcome.
        /// </summary>
        public bool Connect(string deviceId)
        {
            DeviceId = deviceId;

            var info = deviceResolver.GetDeviceConnectionInfo(deviceId);
            Log.Debug($"got device connection info: {info}");

            // When the resolver gives no info or no GdsApiUrl, the chain yields null, so the
            // method returns false without touching the client.
            if (string.IsNullOrEmpty(info?.GdsApiUrl?.GdsUri.ToString()))
            {
                Log.Debug("gds api uri is null or empty. Aborting connection attempt");
                return false;
            }

            Log.Debug($"trying to connect to {info.GdsApiUrl?.GdsUri}");
            ConnectAsync(info.GdsApiUrl?.GdsUri, info).ConfigureAwait(false).GetAwaiter().GetResult();

            return true;
        }

        /// <summary>
        /// Same steps as Connect, but awaits the connect sequence instead of blocking.
        /// </summary>
        public async Task<bool> ConnectAsync(string deviceId)
        {
            DeviceId = deviceId;

            var info = deviceResolver.GetDeviceConnectionInfo(deviceId);
            Log.Debug($"got device connection info: {info}");

            if (string.IsNullOrEmpty(info?.GdsApiUrl?.GdsUri.ToString()))
            {
                Log.Debug("gds api uri is null or empty. Aborting connection attempt");
                return false;
            }

            Log.Debug($"trying to connect to {info.GdsApiUrl?.GdsUri}");
            await ConnectAsync(info.GdsApiUrl?.GdsUri, info).ConfigureAwait(false);

            return true;
        }

        public Task DisconnectAsync()
        {
            // The disconnect result or exception is stored in a task that is already complete on
            // return, so a failure is seen only by awaiting the returned task.
            var taskCompletionSource =
                new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            try
            {
                var result = client.Disconnect();
                taskCompletionSource.TrySetResult(result);
            }
            catch (Exception exc)
            {
                taskCompletionSource.TrySetException(exc);
            }

            // Runs whether or not Disconnect threw; afterwards the client is disposed and this
            // instance cannot connect again.
            Dispose();
            return taskCompletionSource.Task;
        }

        public void Dispose()
        {
            // Handlers are detached first so no client callback reaches the task service after it
            // is disposed.
            UnRegisterEvents();
            client.Dispose();
            gdsApiSynchronizerTaskService.Dispose();
        }

        /// <inheritdoc />
        public async Task<IGdsResponseForSetDeviceConfiguration> FireSetDeviceConfigAndKillConnection(
            params KeyValuePair<string, string>[] deviceConfiguration)
        {
            // String values are boxed into an object dictionary and sent with the ipc default of
            // true.
            var response =
                await SetDeviceConfigurationAsync(
                    deviceConfiguration.ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value)).ConfigureAwait(false);
            // Only a response without error disposes this instance and raises
            // ConnectionFailureEvent. An error response is returned and the connection is kept.
            if (!response.HasError)
            {
                Dispose();
                RaiseConnectionFailureEvent();
            }


            return response;
        }

        public Task<IGdsResponseForGetConfigurationFromDevice> GetConfigurationFromDeviceAsync(
            string objectIdUrn,
            GdsApiIdentificationType identificationType = GdsApiIdentificationType.Urn,
            bool thrownExceptions = false)
        {
            // With thrownExceptions false, a default response is handed over as the model for an
            // aborted or canceled task; with true, no such model is given.
            var request = new GdsRequestToGetConfiguration(objectIdUrn, identificationType);
            // Cached in configurationFromDeviceCacheDictionary, so requests that compare equal as
            // keys share one pending or successful task.
            return GetOrAddAndCreateTaskSendRequest<IGdsResponseForGetConfigurationFromDevice, GdsRequestToGetConfiguration
            >(request, configurationFromDeviceCacheDictionary,
                thrownExceptions ? null : GdsResponseForGetConfigurationFromDevice.CreateDefault()
            );
        }

        public Task<IGdsResponseForGetConfigurationFromChannel> GetConfigurationFromChannelAsync(
            string objectIdUrn,
            GdsApiIdentificationType identificationType = GdsApiIdentificationType.Urn,
            bool thrownExceptions = false)
        {
            // Uses the same request type as the device variant but no cache, so every call sends a
            // new request.
            var request = new GdsRequestToGetConfiguration(objectIdUrn, identificationType);
            return CreateTaskSendRequest(request, thrownExceptions
                ? null
                : GdsResponseForGetConfigurationFromChannel.CreateDefault());
        }

        public Task<IGdsResponseForGetDeviceConfiguration> GetDeviceConfigurationIpcAsync(bool thrownExceptions = false)
        {
            // Cached in the IPC dictionary, which Network, Device and Project configuration
            // changes clear.
            var request = new GdsRequestToGetDeviceConfiguration(true);
            return GetOrAddAndCreateTaskSendRequest<IGdsResponseForGetDeviceConfiguration,
                GdsRequestToGetDeviceConfiguration>(request, deviceConfigurationIpcCacheDictionary,
                thrownExceptions ? null : GdsResponseForGetDeviceConfiguration.CreateDefault());
        }

        public Task<IGdsResponseForGetAppValue> GetAppValueAsync(GdsApiAppName appName,
            GdsApiRequestKey requestKey, bool thrownExceptions)
        {
            // Unlike the other calls, thrownExceptions has no default here and must be given.
            var request = new GdsRequestToGetAppValue(appName, requestKey);
            return CreateTaskSendRequest(request,
                thrownExceptions ? null : GdsResponseForGetAppValue.CreateDefault());
        }

        public Task<IGdsResponseForGetValue> GetValueAsync(string identifierValue,
            GdsApiIdentificationType identificationType = GdsApiIdentificationType.Urn, bool? internalValue = true,
            bool thrownExceptions = false)
        {
            // internalValue defaults to true here, while SetValueAsync defaults it to null.
            var request = new GdsRequestToGetValue(identifierValue, identificationType, internalValue);
            return CreateTaskSendRequest(request, thrownExceptions ? null : GdsResponseForGetValue.CreateDefault());
        }

        public Task<IGdsResponseForGetProcessView> GetProcessViewAsync(bool thrownExceptions = false)
        {
            var request = new GdsRequestToGetProcessView(all: true);
            return CreateTaskSendRequest(request, thrownExceptions ? null : GdsResponseForGetProcessView.CreateDefault());
        }

        public Task<IGdsResponseForSetDeviceConfiguration> SetDeviceConfigurationAsync(string key, string value,
            bool ipc = true, bool thrownExceptions = false)
        {
            // Wraps the single pair into a one-entry dictionary and delegates to the dictionary
            // overload.
            return SetDeviceConfigurationAsync(new Dictionary<string, object> { [key] = value }, ipc, thrownExceptions);
        }

        public Task<IGdsResponseForSetDeviceConfiguration> SetDeviceConfigurationAsync(
            IDictionary<string, object> configuration, bool ipc = true, bool thrownExceptions = false)
        {
            var request = new GdsRequestToSetDeviceConfiguration(ipc, configuration);
            Log.Debug($"SetDeviceConfigurationAsync {request}");
            return CreateTaskSendRequest(request,
                thrownExceptions ? null : GdsResponseForSetDeviceConfiguration.CreateDefault());
        }

        public Task<IGdsResponseForSetValue> SetValueAsync(object value, string identifierValue,
            GdsApiIdentificationType identificationType = GdsApiIdentificationType.Urn, bool? internalValue = null,
            bool thrownExceptions = false)
        {
            var request = new GdsRequestToSetValue(value, identifierValue, identificationType, internalValue);
            return CreateTaskSendRequest(request, thrownExceptions ? null : GdsResponseForSetValue.CreateDefault());
        }

        /// <summary>
        /// The SecureString values are handed to the request object as given.
        /// </summary>
        public Task<IGdsResponseForChangePassword> ChangePassword(string userName, SecureString oldPassword,
            SecureString newPassword, bool thrownExceptions = false)
        {
            var request = new GdsRequestToChangePassword(userName, oldPassword, newPassword);
            return CreateTaskSendRequest(request, thrownExceptions ? null : GdsResponseForChangePassword.CreateDefault());
        }

        public Task<IGdsResponseForRestart> Restart(GdsRestartType restartType, bool thrownExceptions = false)
        {
            var request = new GdsRequestToRestart(restartType);
            return CreateTaskSendRequest(request, thrownExceptions ? null : GdsResponseForRestart.CreateDefault());
        }

        public Task<IGdsResponseForGetLicenses> GetLicenses(string vendor = null, string domain = null, string feature = null,
            bool raw = true, bool thrownExceptions = false)
        {
            var request = new GdsRequestToGetLicenses(vendor, domain, feature, raw);
            return CreateTaskSendRequest(request, thrownExceptions ? null : GdsResponseForGetLicenses.CreateDefault());
        }

        public Task<IGdsResponseForRefreshLicenses> RefreshLicenses(bool thrownExceptions = false)
        {
            var request = new GdsRequestToRefreshLicenses();
            return CreateTaskSendRequest(request, thrownExceptions ? null : GdsResponseForRefreshLicenses.CreateDefault());
        }

        public Task<TResult> RequestApplicationEvent<TRequest, TResult>()
            where TRequest : IGdsRequest
            where TResult : IGdsResponse
        {
            // Reading container.Value triggers the Lazy on first use. If TRequest is not
            // registered, nothing is sent and a completed task with default(TResult) is returned.
            if (container.Value.TryResolve(out TRequest request))
            {
                // Requests that do not implement IValidatable yield null here, which is not false,
                // so they are sent.
                if ((request as IValidatable)?.IsValid == false)
                {
                    Log.Debug($"Skipping application request {typeof(TRequest)} because it has no valid configuration ");
                }
                else
                {
                    Log.Debug($"{nameof(CreateTaskSendRequest)} with {typeof(TResult)} and {request}");
                    // No abort model is given, so the default of TResult is used.
                    return CreateTaskSendRequest<TResult>(request);
                }
            }

            return Task.FromResult(default(TResult));
        }

        /// <summary>
        ///     Starts the subscription to the specified application event
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public Task<T> GetApplicationEvent<T>(IGdsResponseForGetApplicationEvent request)
        {
            // Nothing is sent to the client here. The pending task waits in the application-event
            // service under an adapter carrying the event's RequestId, the same id
            // OnGdsApplicationEvent passes to ResponseProcessing.
            return gdsApiApplicationEventSynchronizerTaskService.CreateAndAddTask<T>(CreateRequestAdapter(request), null);
        }

        public override string ToString()
        {
            // Every part gets a trailing separator, including the last, e.g. "GdsApiSynchronizer,
            // Device: D1, IsUnauthorized: False, IsConnected: True, ".
            return string.Concat(new[]
            {
                nameof(GdsApiSynchronizer),
                $"Device: {DeviceId}",
                $"IsUnauthorized: {IsUnauthorized}",
                $"IsConnected: {IsConnected}"
            }.Select(i => i + ", "));
        }

        /// <summary>
        ///     Creates a request adapter around the application event (in secret want to avoid having one single
        ///     <see cref="GdsApiSynchronizerTaskService.ResponseProcessing{TResult}" /> method with <see cref="IResponse" /> and generic constraint <see cref="IResponse" /> just because the
        ///     response want to provide
        ///     <see cref="IResponse.Request" />)
        /// </summary>
        /// <param name="applicationEvent">The application event.</param>
        /// <returns></returns>
        private static IGdsRequest CreateRequestAdapter(IGdsApplicationEvent applicationEvent)
        {
            // The adapter lets an application event stand where an IGdsRequest is expected, so the
            // task service can keep it as the request of a pending task.
            return new ApplicationEventToIResponseAdapter(applicationEvent);
        }

        /// <summary>
        ///     Registers the application with the GDS-API.
        /// </summary>
        /// <param name="applicationIdIdentifier">The application id as it is known by the GDS.</param>
        /// <param name="thrownExceptions"></param>
        /// <returns></returns>
        /// <remarks>
        ///     When application has already been registered, the
        ///     previous parameters of <see cref="IGdsResponseForRegisterApplication.Request" /> will be returned.
        /// </remarks>
        private Task<IGdsResponseForRegisterApplication> RegisterApplicationAsync(
            string applicationIdIdentifier = "OBVOBEX", bool thrownExceptions = false)
        {
            // The identifier is passed into the request unchanged.
            var request = new GdsRequestToRegisterApplication(applicationIdIdentifier);
            return CreateTaskSendRequest(request,
                thrownExceptions ? null : GdsResponseForRegisterApplication.CreateDefault());
        }

        private Task<IGdsResponseForSetMessageFormat> SetMessageFormatAsync(
            GdsApiMessageFormat format = GdsApiMessageFormat.Xml, bool thrownExceptions = false)
        {
            // Called during connect with Xml after a successful registration.
            var request = new GdsRequestToSetMessageFormat(format);
            return CreateTaskSendRequest(request,
                thrownExceptions ? null : GdsResponseForSetMessageFormat.CreateDefault());
        }

        /// <param name="request">Request to send</param>
        /// <param name="abortResponse">model to be returned, if the service is aborted or canceled in mean time</param>
        /// <returns></returns>
        private Task<T> CreateTaskSendRequest<T>(IGdsRequest request, T abortResponse = default)
            where T : IResponse
        {
            // The task is registered before the request goes out, so a fast response raised
            // through OnResponse already finds a task to complete. If SendRequest throws, the
            // exception reaches the caller and the task stays registered.
            var task = gdsApiSynchronizerTaskService.CreateAndAddTask<T>(request, abortResponse);
            client.SendRequest(request);
            return task;
        }

        /// <param name="request">Request to is used internally for retrieving or creation</param>
        /// <param name="cacheDict">The dictionary used for retrieving</param>
        /// <param name="abortResponse">model to be returned, if the service is aborted or canceled in mean time</param>
        /// <returns></returns>
        private Task<TResult> GetOrAddAndCreateTaskSendRequest<TResult, TInput>(TInput request,
            IDictionary<TInput, Task<TResult>> cacheDict, TResult abortResponse = default)
            where TResult : IResponse
            where TInput : IGdsRequest
        {
            // Lookup, sending and storing all happen under the lock, so concurrent callers with
            // equal requests get one send and one shared task. ClientOnOnConfigurationChanged
            // clears the caches under the same lock.
            lock (syncObject)
            {
                Task<TResult> task;

                if (cacheDict.TryGetValue(request, out task))
                {
                    // we don't want to return a task with an error result
                    if (!task.IsCompleted || (task.Status == TaskStatus.RanToCompletion && !task.Result.HasError)) return task;
                }

                task = CreateTaskSendRequest(request, abortResponse);
                cacheDict[request] = task;
                return task;
            }
        }

        private async Task ConnectAsync(Uri url, IDeviceConnectionInfo info)
        {
            // If the completion source was faulted, the exception propagates from here and
            // registration is skipped.
            await ConnectToGdsAsync(url, info).ConfigureAwait(false);

            // An unauthorized outcome completes the source with true, but registration runs only
            // when the client itself reports a connection.
            if (IsConnected)
            {
                Log.Debug($"Connected to device '{DeviceId}' with url: '{url}'");

                // A registration error disconnects, which also disposes this instance.
                var response = await RegisterApplicationAsync().ConfigureAwait(false);
                if (response.HasError)
                {
                    await DisconnectAsync().ConfigureAwait(false);
                    return;
                }

                // The format response is not inspected; connect finishes either way.
                await SetMessageFormatAsync(GdsApiMessageFormat.Xml).ConfigureAwait(false);
            }
        }

        private Task<bool> ConnectToGdsAsync(Uri gdsApiUri, IDeviceConnectionInfo info)
        {
            // Reset before each attempt, so a previous unauthorized result does not carry over.
            IsUnauthorized = false;
            try
            {
                // When the client is already connected, nothing is subscribed and the existing
                // completion source task is returned. The source is set at most once per instance,
                // so later attempts see the first outcome.
                if (!client.IsConnected)
                {
                    // Handlers are attached before Connect so that a connected or error
                    // notification raised during Connect is not missed.
                    client.OnConnected += OnConnect;
                    client.OnWebSocketError += OnError;
                    client.OnResponse += OnResponse;
                    client.OnApplicationEvent += OnGdsApplicationEvent;
                    client.OnConfigurationChanged += ClientOnOnConfigurationChanged;
                    client.OnShutDown += RaiseShutDown;
                    client.OnStateChanged += RaiseStateChanged;
                    client.OnValueChanged += RaiseValueChanged;


                    // Passes null credentials when info is null.
                    client.Connect(gdsApiUri.ToString(), info?.Credentials);
                }
            }
            catch (Exception exception)
            {
                // A failure while subscribing or connecting is logged at Info, the handlers are
                // removed, and the faulted source makes the awaiting caller throw.
                Log.Info(exception);
                UnRegisterEvents();
                connectCompletionSource.TrySetException(exception);
            }

            return connectCompletionSource.Task;
        }

        private void OnError(object sender, Exception exc)
        {
            // Handlers are removed for every error, so after this no responses or events from the
            // client are forwarded.
            UnRegisterEvents();
            if (exc is UnauthorizedAccessException)
            {
                Log.Info($"DeviceConnection: {DeviceId} - FAILED TO CONNECT - UnauthorizedAccessException");
                IsUnauthorized = true;
                // An authorization failure completes the connect task normally rather than
                // faulting it, and ConnectionFailureEvent is not raised.
                connectCompletionSource.TrySetResult(true);
            }
            else
            {
                // This has no effect if the source was already completed, e.g. for an error after
                // a successful connect, but the failure event is still raised.
                connectCompletionSource.TrySetException(exc);
                RaiseConnectionFailureEvent();
            }
        }

        private void OnConnect(object sender, EventArgs args)
        {
            // The handler detaches itself, so only the first connected notification completes the
            // source.
            client.OnConnected -= OnConnect;
            connectCompletionSource.TrySetResult(true);
        }

        private void UnRegisterEvents()
        {
            // Mirrors the subscriptions in ConnectToGdsAsync. Removing a handler that is not
            // attached does nothing, so repeated calls are harmless.
            client.OnConnected -= OnConnect;
            client.OnWebSocketError -= OnError;
            client.OnResponse -= OnResponse;
            client.OnApplicationEvent -= OnGdsApplicationEvent;
            client.OnConfigurationChanged -= ClientOnOnConfigurationChanged;
            client.OnShutDown -= RaiseShutDown;

            client.OnStateChanged -= RaiseStateChanged;
            client.OnValueChanged -= RaiseValueChanged;
        }

        protected virtual void RaiseConnectionFailureEvent()
        {
            // Pending ordinary request tasks are aborted with a plain Exception before subscribers
            // are notified.
            gdsApiSynchronizerTaskService.Abort(new Exception());
            ConnectionFailureEvent?.Invoke(this, EventArgs.Empty);
        }

        private void ClientOnOnConfigurationChanged(object sender, IGdsEventForConfigurationChanged gdsEventForConfigurationChanged)
        {
            Log.Debug($"Handling {gdsEventForConfigurationChanged.What}");
            // Network and Device changes clear the IPC cache and raise
            // OnDeviceConfigurationChanged. Project clears the same cache and raises
            // OnProjectConfigurationChanged. Object clears the device configuration cache only for
            // Id 1000. Other sources are logged and ignored.
            switch (gdsEventForConfigurationChanged.What)
            {
                case GdsApiConfigurationSource.Network:
                case GdsApiConfigurationSource.Device:
                    Log.Debug("Clearing IPC CONFIGURATION cache");
                    // Clearing means the next GetDeviceConfigurationIpcAsync sends a fresh request
                    // instead of reusing a cached task.
                    lock (syncObject) deviceConfigurationIpcCacheDictionary.Clear();
                    if (OnDeviceConfigurationChanged != null)
                    {
                        // Subscribers run on the thread pool, so the client's callback is not
                        // blocked and exceptions from handlers do not reach it.
                        Task.Run(() => OnDeviceConfigurationChanged());
                    }
                    break;
                case GdsApiConfigurationSource.Project:
                    Log.Debug("Clearing IPC CONFIGURATION cache");
                    lock (syncObject) deviceConfigurationIpcCacheDictionary.Clear();
                    if (OnProjectConfigurationChanged != null)
                    {
                        Task.Run(() => OnProjectConfigurationChanged());
                    }
                    break;
                case GdsApiConfigurationSource.Object:
                    // Object changes with any other Id leave both caches and all events untouched.
                    if (gdsEventForConfigurationChanged.Id == 1000)
                    {
                        Log.Debug("Clearing CONFIGURATION CACHE ");
                        lock (syncObject) configurationFromDeviceCacheDictionary.Clear();
                        if (OnSubDeviceConfigurationChanged != null)
                        {
                            Task.Run(() => OnSubDeviceConfigurationChanged());
                        }
                    }
                    break;
                default:
                    Log.Debug($"Ignored {gdsEventForConfigurationChanged.What}");
                    break;

            }

        }

        private void OnResponse(object sender, IResponse response)
        {
            // Every response goes to the ordinary task service, which pairs it with the task
            // created in CreateTaskSendRequest.
            gdsApiSynchronizerTaskService.Add(response);
        }

        private void OnGdsApplicationEvent(object sender, IGdsApplicationEvent applicationEvent)
        {
            // Application events bypass the ordinary service and are matched by their RequestId in
            // the application-event service.
            gdsApiApplicationEventSynchronizerTaskService.ResponseProcessing(applicationEvent, applicationEvent.RequestId);
        }

        private void RaiseShutDown(object sender, IGdsEventForShutDown e)
        {
            // Forwarded with the client as sender, not this instance.
            OnShutDown?.Invoke(sender, e);
        }

        private void RaiseStateChanged(object sender, IGdsEventForStateChanged e)
        {
            OnStateChanged?.Invoke(sender, e);
        }

        private void RaiseValueChanged(object sender, IGdsEventForValueChanged e)
        {
            OnValueChanged?.Invoke(sender, e);
        }

        /// <summary>
        ///     Represents an application event request.
        /// </summary>
        /// <seealso cref="IGdsApplicationEvent" />
        /// <seealso cref="IGdsResponse" />
        private class ApplicationEventToIResponseAdapter : GdsRequestBase, IGdsResponse
        {
            /// <summary>
            ///     The applicationEvent
            /// </summary>
            private readonly IGdsApplicationEvent applicationEvent;

            /// <summary>
            /// The base request is built with the event's RequestId, so the adapter's request id
            /// equals the event's id.
            /// </summary>
            public ApplicationEventToIResponseAdapter(IGdsApplicationEvent applicationEvent) : base(
                applicationEvent.RequestId)
            {
                this.applicationEvent = applicationEvent;
            }

            /// <summary>
            /// Has no setter or initializer, so it reads false for every adapter; any error is
            /// exposed through Error.
            /// </summary>
            public bool HasError { get; }

            /// <inheritdoc cref="IGdsResponse.Version" />
            public Version Version => applicationEvent.Version;

            /// <inheritdoc />
            public IGdsResponseError Error => applicationEvent.Error;

            /// <inheritdoc />
            public IGdsRequest Request => this;
        }
    }
}
