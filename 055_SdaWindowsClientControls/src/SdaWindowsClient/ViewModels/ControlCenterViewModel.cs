namespace SdaWindowsClient.ViewModels
{
  using System;
  using SdaClientProtocolProxies;
  using SdaClientProtocolProxies.ProxyHandlers;

  /// <summary>
  /// The proxies of one service: while the active connection has a live client, the service's
  /// TCP and home server proxies are open; a broken connection (no client) or none closes them.
  /// Each opened and closed local connection is reported to the connect view model's list.
  /// </summary>
  public class ControlCenterViewModel : IConnectionNotifications, IDisposable
  {
#region fields
    private readonly Action<string> _addLineToConnectionLog;
    private ActiveConnection _activeConnection;
    private TcpHandler _tcpHandler;
    private SelsatiaHandler _selsatiaHandler;
#endregion

#region constructors
    public ControlCenterViewModel(ServiceId serviceId, Action<string> addLineToConnectionLog)
    {
      _addLineToConnectionLog = addLineToConnectionLog;
      GlobalSettings.Logger = GlobalSettings.Logger ?? Loggers.Connection;
    }
#endregion

#region properties
    public ActiveConnection ActiveConnection
    {
      get
      {
        return _activeConnection;
      }

      set
      {
        CloseProxies();
        _activeConnection = value;
        if (_activeConnection?.Client != null)
        {
          _tcpHandler = new TcpHandler(_activeConnection, _addLineToConnectionLog, this);
          _tcpHandler.DoExpose();
          _selsatiaHandler = new SelsatiaHandler(_activeConnection, _addLineToConnectionLog, this);
          _selsatiaHandler.DoExpose();
        }
      }
    }
#endregion

#region IConnectionNotifications implementation
    public void AddOpenedConnection(string id, string type, string details)
    {
      SdaConnectViewModel.AddOpenedConnection(id, type, details);
    }

    public void RemoveOpenedProxy(string id)
    {
      SdaConnectViewModel.RemoveOpenedProxy(id);
    }
#endregion

#region IDisposable implementation
    public void Dispose()
    {
      CloseProxies();
    }
#endregion

    private void CloseProxies()
    {
      _tcpHandler?.Dispose();
      _tcpHandler = null;
      _selsatiaHandler?.Dispose();
      _selsatiaHandler = null;
    }
  }
}
