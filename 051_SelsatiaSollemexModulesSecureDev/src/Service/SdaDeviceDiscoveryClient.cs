/*
 * Connects an SSDP client that runs over the SDA session to the application's discovery events.
 * While the API client reports Connected, StartAsync or SendSearch creates one SSDP client under a
 * lock, subscribes to it and sends a discovery request. Each SSDP event is turned into a device
 * model and raised as DiscoveryNotificationEvent. Stop and Dispose unsubscribe and release the
 * SSDP client, so the next start creates a new one.
 */
namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
  using System;
  using System.Collections.Generic;
  using System.Net;
  using System.Threading.Tasks;

  using Selsatia.Sollemex.Core.Contracts.Discovery;
  using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
  using Selsatia.Sollemex.Universal;
  using Selsatia.Sollemex.Universal.Logging;

  using log4net;

  internal class SdaDeviceDiscoveryClient : ISdaDeviceDiscoveryClient
  {
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SdaDeviceDiscoveryClient));

    private readonly Func<ISdaApiClient, ISdaSsdpClient> createSdaSsdpClient;

    private readonly IDiscoveredSdaDeviceModelFactory sdaDiscoveredDeviceModelFactory;

    /// <summary>
    /// Resolved only when Value is first read, so building this class does not require the API
    /// client to exist yet.
    /// </summary>
    private readonly Lazy<ISdaApiClient> sdaClient;

    private readonly IDiscoveringEventArgsFactory deviceDiscoveryEventArgsFactory;

    private readonly object ssdpClientLock = new object();

    private ISdaSsdpClient ssdpClient;

    public SdaDeviceDiscoveryClient(
      Lazy<ISdaApiClient> apiClient,
      Func<ISdaApiClient, ISdaSsdpClient> createSdaSsdpClient,
      IDiscoveredSdaDeviceModelFactory discoveredSdaDiscoveredDeviceModelFactory,
      IDiscoveringEventArgsFactory deviceDiscoveryEventArgsFactory
    )
    {
      this.deviceDiscoveryEventArgsFactory = deviceDiscoveryEventArgsFactory;
      this.sdaDiscoveredDeviceModelFactory = discoveredSdaDiscoveredDeviceModelFactory;
      this.createSdaSsdpClient = createSdaSsdpClient;
      this.sdaClient = apiClient;
    }

    public event EventHandler<IDeviceDiscoveryEventArgs> DiscoveryNotificationEvent;

    public IEnumerable<IPAddress> NetworkadapterAddresses
    {
      // Reports only IPAddress.None.
      get { return new[] { IPAddress.None }; }
    }

    public bool Started { get; private set; }

    public string State { get; set; }

    public void Start()
    {
      // Does not wait for the background discovery to finish.
      this.StartAsync();
    }

    public Task StartAsync()
    {
      if (!this.sdaClient.Value.Connected)
      {
        // Not connected: returns a completed task and leaves Started false.
        return Task.FromResult(0);
      }

      this.Started = true;
      return Task.Factory.StartNew(() => this.Discover());
    }

    public void Stop()
    {
      this.Started = false;
      this.Dispose();
    }

    public void SendSearch(IPAddress address = null)
    {
      if (this.sdaClient.Value.Connected)
      {
        if (!this.Started)
        {
          // Start already runs Discover in the background; the direct call below may also create
          // the SSDP client, and creation is synchronized so only one is made.
          this.Start();
        }

        this.Discover(address);
      }
    }

    public void Dispose()
    {
      this.Started = false;
      if (this.ssdpClient != null)
      {
        // Detached first so events raised while stopping are not forwarded.
        this.ssdpClient.SsdpEvent -= this.SsdpClientOnSsdpEvent;
        this.ssdpClient.Stop();
        this.ssdpClient.Dispose();
        this.ssdpClient = null;
      }
    }

    protected virtual void OnDiscoveryNotificationEvent(IDeviceDiscoveryEventArgs e)
    {
      this.DiscoveryNotificationEvent?.Invoke(this, e);
    }

    private void Discover(IPAddress address = null)
    {
      lock (this.ssdpClientLock)
      {
        if (this.ssdpClient == null)
        {
          this.ssdpClient = this.createSdaSsdpClient(this.sdaClient.Value);
          this.ssdpClient.SsdpEvent += this.SsdpClientOnSsdpEvent;
          this.ssdpClient.Start();
        }
      }

      // Read outside the lock; the ?. skips the call when Dispose has cleared the field in the
      // meantime. A null address is passed straight to the SSDP client.
      this.ssdpClient?.Discover(address);
    }

    private void SsdpClientOnSsdpEvent(object sender, ISsdpEventArgs eventArgs)
    {

      // Events the factory does not turn into a model come back null and are dropped without
      // raising anything.
      IDiscoveredDeviceModel discoveredDevice = this.sdaDiscoveredDeviceModelFactory.Create(eventArgs);
      if (discoveredDevice != null)
      {
        var discoveringEventArgs = this.deviceDiscoveryEventArgsFactory.Create(eventArgs.EventType, discoveredDevice);
        this.OnDiscoveryNotificationEvent(discoveringEventArgs);
      }
    }
  }
}
