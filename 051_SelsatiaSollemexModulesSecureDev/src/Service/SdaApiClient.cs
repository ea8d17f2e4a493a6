/*
 * Keeps one remote SDA session and the helpers that depend on it. ConnectAsync runs Connect on a
 * worker thread and polls for its result. Connect tears down any earlier session and builds a
 * fresh client from the config XML read in the constructor. On success it then fetches service
 * info, exposes KNX through an EtsClientHandler and starts device discovery. The connector id and
 * key stored by Connect feed the Base64 credentials, the device name and the HTTP proxy URLs.
 * Project close and shutdown go through Disconnect into CancelConnection, and shutdown also
 * flushes and closes the log4net appenders.
 */
namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.IO;
  using System.Linq;
  using System.Net;
  using System.Reflection;
  using System.Text;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows.Threading;

  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts;
  using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
  using Selsatia.Sollemex.Universal;
  using Selsatia.Sollemex.Universal.Extensions;
  using Selsatia.Sollemex.Universal.FeatureToggles;
  using Selsatia.Sollemex.Universal.Helper;
  using Selsatia.Sollemex.Universal.Infrastructure;
  using Selsatia.Sollemex.Universal.Logging;
  using Selsatia.Sollemex.Universal.Mvvm;

  using log4net.Appender;

  using LibSdaClient;
  using Prism.Events;
  using SdaClientProtocolProxies;
  using SdaClientProtocolProxies.KnxIp;
  using SdaClientProtocolProxies.ProxyHandlers;
  using SdaClientProtocolProxies.Settings;

  public partial class SdaApiClient : NotifyBindableBase, ISdaApiClient
  {
    private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(SdaApiClient));

    /// <summary>
    /// Static, so it is shared by every instance; CancelConnection disposes each entry and empties
    /// it.
    /// </summary>
    private static readonly List<ITcpProxy> ActiveTcpProxies = new List<ITcpProxy>();

    private readonly IConnectionResultFactory connectionResultFactory;

    private readonly ISdaDeviceDiscoveryClient deviceDiscoveryClient;

    private readonly string appConfigXml;

    private readonly string httpaccess;

    private ISdaClient sdaClient;

    private EtsClientHandler etsClientHandler;

    private IServiceInfo serviceInfo;

    private CancellationTokenSource cancellationTokenSource;

    private Func<string, ISdaClient> createSdaClient;

    private Func<TcpProxySetting, Action<string>, IConnectionNotifications, ITcpProxy> createTcpProxy;

    private string authenticationKey;

    private uint sdaTimeout;

    public SdaApiClient(IEventAggregator eventAggregator, IConnectionResultFactory connectionResultFactory, ISdaDeviceDiscoveryClient deviceDiscoveryClient, IApplicationSettings applicationSettings, Func<TcpProxySetting, Action<string>, IConnectionNotifications, ITcpProxy> createTcpProxy, Func<string, ISdaClient> createSdaClient)
    {
      this.sdaTimeout = applicationSettings.SdaTimeout;
      // sdaTimeout is unsigned, so this catches only zero. The value is in seconds and is
      // multiplied by 1000 at each use, e.g. the fallback 15 becomes 15000 ms.
      if (this.sdaTimeout <= 0)
      {
        this.sdaTimeout = 15; // fallback
      }

      GlobalSettings.Logger = Log;

      // Shutdown disconnects and then releases the loggers; closing a project only disconnects.
      eventAggregator?.GetEvent<GptShutdownEvent>()?.Subscribe(this.OnShutDown);
      eventAggregator?.GetEvent<ClosedProjectEvent>()?.Subscribe(_ => this.Disconnect());
      this.connectionResultFactory = connectionResultFactory;
      this.deviceDiscoveryClient = deviceDiscoveryClient;
      this.createTcpProxy = createTcpProxy;
      this.createSdaClient = createSdaClient;

      string readOnlyKnx;
      // The toggle picks the client config file and the access domain together, so the config and
      // the proxy hostnames always match.
      if (FeatureToggle.Instance["ConnectToRcSDA"])
      {
        readOnlyKnx = "SdaClient-rcsda.conf";
        this.httpaccess = "rchttpaccess.net";
      }
      else
      {
        readOnlyKnx = "SdaClient.conf";
        this.httpaccess = "httpaccess.net";
      }

      var sdaConf = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, readOnlyKnx);
      // When the file is missing, the constructor returns early and appConfigXml stays null, but
      // httpaccess has already been set.
      if (!File.Exists(sdaConf))
      {
        Log.Fatal("Unable to locate " + sdaConf);
        return;
      }

      this.appConfigXml = File.ReadAllText(sdaConf);
    }

    public string CredentialsAsBase64 { get; private set; }

    public string ServiceId { get; private set; }

    public bool Connected
    {
      get { return this.Get<bool>("Connected"); }
      set { this.Set(value, "Connected"); }
    }

    public string SdaTcpProxy
    {
      // Gives e.g. "tcp.httpaccess.net", or "tcp.rchttpaccess.net" when the toggle is on.
      get { return "tcp." + this.httpaccess; }
    }

    public AuthenticationKey CreateAuthenticationKey(string connectorId, string activationKey)
    {
      // Uses a short-lived client of its own rather than the session client, so it works without a
      // connection. Null ids and keys are passed on as empty strings.
      using (var createdClient = this.createSdaClient(this.appConfigXml))
      {
        createdClient.ValidateAKey(connectorId ?? string.Empty, activationKey ?? string.Empty, this.sdaTimeout * 1000, out IAKey authkey);
        return new AuthenticationKey(authkey);
      }
    }

    public void Disconnect()
    {
      // Acts only when ConnectAsync has stored a token source that is not yet cancelled, so a
      // second call, or a call before any connect, does nothing.
      if (this.cancellationTokenSource?.IsCancellationRequested == false)
      {
        this.cancellationTokenSource?.Cancel();
        this.CancelConnection();
      }
    }

    public string GetDeviceName(string connectorId, string authenticationKey)
    {
      // The parameters are not used. With DisplayName "Office" and ServiceId "S1" the result is
      // "Office (S1)"; with no display name it is just "S1".
      return string.IsNullOrEmpty(this.serviceInfo?.DisplayName) ? this.ServiceId : this.serviceInfo.DisplayName + " (" + this.ServiceId + ")";
    }

    public async Task<IConnectionResult> ConnectAsync(string connectorId, string authenticationKey, CancellationTokenSource cancellation)
    {
      // Connect reads this source after the blocking connect to decide whether to report
      // Cancelled.
      this.cancellationTokenSource = cancellation;
      IConnectionResult connectionResult = null;
      try
      {
        // If Connect throws, connectionResult stays null, and the loop ends through the IsFaulted
        // check on the next 250 ms poll.
        var connectTask = Task.Run(() => connectionResult = this.Connect(connectorId, authenticationKey), cancellation.Token);
        while (connectionResult == null)
        {
          if (connectTask.IsFaulted)
          {
            throw connectTask.Exception.GetBaseException();
          }

          cancellation.Token.ThrowIfCancellationRequested();
          await Task.Delay(250, cancellation.Token);
        }
      }
      catch (Exception ex)
      {
        Log.Error("ConnectAsync failed", ex);
        // A cancelled token yields a Cancelled result, even when the exception came from
        // elsewhere; any other exception gives a failure with an empty message.
        connectionResult = cancellation.IsCancellationRequested ? this.connectionResultFactory.CreateCancelled() : this.connectionResultFactory.CreateFailure(string.Empty);
      }

      return connectionResult;
    }

    public IPEndPoint CreateTcpProxy(IGdsApiUri uri)
    {
      return this.CreateProxy(uri.Host, (ushort)uri.GdsUri.Port);
    }

    public IPEndPoint CreateServiceProxy(IPAddress deviceAddress)
    {
      return this.CreateProxy(deviceAddress, 4433);
    }

    public IPEndPoint CreateFirmwareUpdateProxy(IPAddress deviceAddress)
    {
      return this.CreateProxy(deviceAddress, 4433);
    }

    public string CreateHttpProxy(string uriString, bool useSyriTroUrl = false)
    {
      var uri = new Uri(uriString, UriKind.RelativeOrAbsolute);
      var host = uri.Host.Replace('.', '-');
      if (useSyriTroUrl)
      {
        return string.Format("https://{0}-{1}{2}-{3}.{4}{5}?&sdaPermanentAKey={6}", host, uri.Scheme == "http" ? 'h' : 'u', uri.Port, this.ServiceId, this.httpaccess, uri.LocalPath, this.authenticationKey);
      }

      return string.Format("https://{0}-{1}{2}-{3}.{4}{5}?sdaServiceId={6}&sdaAKey={7}", host, uri.Scheme == "http" ? 'h' : 'u', uri.Port, this.ServiceId, this.httpaccess, uri.LocalPath, this.ServiceId, this.authenticationKey);
    }

    public bool EnableKnx()
    {
      // The cast requires that createSdaClient returned a Wrapper.SdaClientWrapper and that
      // Connect has already set sdaClient.
      this.etsClientHandler = new EtsClientHandler(
        new ActiveConnection(((Wrapper.SdaClientWrapper)this.sdaClient).GetSdaClient()),
        l =>
        {
          Log.Debug("SdaApiClient: EtsClientHandler ConnectionLog: " + l);
        },
        "OBVOBEX ",
        false,
        action =>
        {
          // Handler callbacks are marshalled through Dispatch.Action at Normal priority.
          Dispatch.Action(action, DispatcherPriority.Normal, true);
        },
        new MyConnectionNotifications(),
        true,
        true);
      this.etsClientHandler.Devices.CollectionChanged += this.KnxIpDevicesOnCollectionChanged;
      try
      {
        // DoExpose reports success as a null or empty string; any text counts as failure.
        return string.IsNullOrEmpty(this.etsClientHandler.DoExpose());
      }
      catch (FileLoadException ex)
      {
        throw new Exception("you may need to add the corresponding bindingRedirect to the sollemex.app.config (DEBUG and RELEASE)", ex);
      }
    }

    public void DisableKnx()
    {
      if (this.etsClientHandler != null)
      {
        // Detaches before unexposing and disposing. The field keeps the disposed handler;
        // CancelConnection clears it only when this call times out.
        this.etsClientHandler.Devices.CollectionChanged -= this.KnxIpDevicesOnCollectionChanged;
        this.etsClientHandler.DoUnexpose();
        this.etsClientHandler.Dispose();
      }
    }

    public IUdpServer CreateUdpSocket()
    {
      // Wraps whatever sdaClient is current, which is null before the first Connect.
      return new Wrapper.UdpServerWrapper(this.sdaClient);
    }

    private static void TryReleaseLogger()
    {
      try
      {
        ReleaseLogger();
      }
      catch (Exception ex)
      {
        Log.Warn("Error releasing the sda logger", ex);
      }
    }

    private static void ReleaseLogger()
    {
      // Buffered events are flushed first so that closing the appenders does not drop them.
      FlushBuffers();

      foreach (var appender in log4net.LogManager.GetRepository().GetAppenders())
      {
        appender.Close();
      }

      SdaClient.EnforceClosingLogFiles();
    }

    private static void FlushBuffers()
    {
      foreach (var appender in log4net.LogManager.GetRepository().GetAppenders())
      {
        if (appender is BufferingAppenderSkeleton buffered)
        {
          buffered.Flush();
        }
      }
    }

    /// <summary>
    /// Runs the action on the thread pool and waits at most timeOut ms. The continuation also fires
    /// when the action throws, so a faulted action counts as finished. The alternative actions
    /// therefore run only on timeout, with a null exception, or if Task.Run itself throws.
    /// </summary>
    private static void SaveTry(Action a, int timeOut, params Action<Exception>[] alternativeActions)
    {
      var mre = new ManualResetEvent(false);
      Exception exception = null;

      try
      {
        Task.Run(a).ContinueWith(_ => mre.Set());
      }
      catch (Exception e)
      {
        exception = e;
      }

      if (!mre.WaitOne(timeOut) || exception != null)
      {
        alternativeActions.Foreach(aa =>
        {
          aa.Invoke(exception);
        });
      }
    }

    private void OnShutDown(ShutdownEventArgs obj)
    {
      this.Disconnect();
      // Runs after Disconnect so that teardown messages are logged before the appenders close.
      TryReleaseLogger();
    }

    private IConnectionResult Connect(string connectorId, string authenticationKey)
    {
      // Tears down any previous session first, so the proxies, KNX handler, discovery and client
      // are never kept across two connects.
      this.CancelConnection();

      this.ServiceId = connectorId;
      this.authenticationKey = authenticationKey;
      // "a:b" becomes "YTpi".
      this.CredentialsAsBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(connectorId + ":" + authenticationKey));
      this.sdaClient = this.createSdaClient(this.appConfigXml);
      var timeout = this.sdaTimeout * 1000;
      var connectResult = this.sdaClient.Connect(connectorId, authenticationKey, timeout);
      // The token source is assumed set, which holds because ConnectAsync stores it before
      // starting this method. A cancel during the blocking connect undoes the new session.
      if (this.cancellationTokenSource.IsCancellationRequested)
      {
        this.CancelConnection();
        return this.connectionResultFactory.CreateCancelled();
      }

      // Set before the switch so that only Success leaves Connected true. The discovery client's
      // StartAsync checks this flag, so it must precede deviceDiscoveryClient.Start below.
      this.Connected = connectResult == SdaConnectResult.Success;
      switch (connectResult)
      {
        case SdaConnectResult.Success:
          // The service info fills the DisplayName used by GetDeviceName. The EnableKnx result is
          // ignored, and an exception from it reaches ConnectAsync as a failure.
          this.sdaClient.GetServiceInfo(connectorId, authenticationKey, timeout, out this.serviceInfo);
          this.EnableKnx();
          this.deviceDiscoveryClient.Start();
          return this.connectionResultFactory.CreateSuccess();

        case SdaConnectResult.AuthenticationFailed:
        case SdaConnectResult.AuthenticationRequired:
          return this.connectionResultFactory.CreateFailure(Resources.Resources.SdaAuthenticationFailed);
        case SdaConnectResult.ServiceNotConnected:
        case SdaConnectResult.WebserverConnectionError:
          return this.connectionResultFactory.CreateFailure(Resources.Resources.SdaServiceNotConnected);
        case SdaConnectResult.AccessGroupDisabled:
          return this.connectionResultFactory.CreateFailure(Resources.Resources.SdaAccessGroupDisabled);
        case SdaConnectResult.InternalError:
          return this.connectionResultFactory.CreateFailure(Resources.Resources.SdaInternalError);
        case SdaConnectResult.Timeout:
          return this.connectionResultFactory.CreateFailure(Resources.Resources.SdaRemoteTimeout);
        default:
          // Unlisted results use the enum name as the message.
          return this.connectionResultFactory.CreateFailure(connectResult.ToString());
      }
    }

    private void CancelConnection()
    {
      // ToList takes a snapshot so the shared list can be changed while it is iterated.
      ActiveTcpProxies?.ToList().ForEach(p =>
      {
        p?.Dispose();
        ActiveTcpProxies.Remove(p);
      });

      // Each step is capped at 500 ms, so teardown blocks for about 1.5 s at most. On a timeout
      // the handler and client fields are nulled so a hung instance is not reused.
      SaveTry(this.DisableKnx, 500, e => { this.etsClientHandler = null; }, e => Log.Debug("SdaApiClient: DisableKnx() failed: " + (e?.Message ?? "not responding")));
      SaveTry(this.deviceDiscoveryClient.Stop, 500, e => Log.Debug("SdaApiClient: DeviceDiscoveryClient.Stop() failed: " + (e?.Message ?? "not responding")));
      SaveTry(() => { this.sdaClient?.Dispose(); }, 500, e => { this.sdaClient = null; }, e => Log.Debug("SdaApiClient: SdaClient.Dispose() failed: " + (e?.Message ?? "not responding")));
      this.Connected = false;
    }

    private void KnxIpDevicesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
    }

    /// <summary>
    /// Given to EtsClientHandler; it writes its connection callbacks to the debug log and does
    /// nothing more.
    /// </summary>
    private class MyConnectionNotifications : IConnectionNotifications
    {
      public void RemoveOpenedProxy(string id)
      {
        Log.Debug("SdaApiClient: EtsClientHandler RemoveOpenedProxy id: " + id);
      }

      public void AddOpenedConnection(string id, string type, string details)
      {
        Log.Debug("SdaApiClient: EtsClientHandler AddOpenedConnection id: " + id + " type: " + type + " details: " + details);
      }
    }
  }
}
