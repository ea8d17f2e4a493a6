namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
  using System;
  using System.Net;

  using SdaClientProtocolProxies.Settings;

  /// <summary>
  /// The proxy part of the SDA client: a TCP proxy from a local port to an address behind the service.
  /// </summary>
  public partial class SdaApiClient
  {
    /// <summary>
    /// Opens a TCP proxy from a system-chosen local port to address:port through the current session and keeps it
    /// until the connection ends; null when it could not be opened.
    /// </summary>
    public IPEndPoint CreateProxy(IPAddress address, ushort port)
    {
      try
      {
        var proxy = this.createTcpProxy(new TcpProxySetting(address, port, 0), l => Log.Debug("SdaApiClient: TcpProxy ConnectionLog: " + l), new MyConnectionNotifications());
        proxy.Start(this.sdaClient);
        ActiveTcpProxies.Add(proxy);
        return proxy.LocalEndpoint;
      }
      catch (Exception ex)
      {
        Log.Error("CreateProxy failed for " + address + ":" + port, ex);
        return null;
      }
    }
  }
}
