using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
  /// <summary>
  /// Connection that keeps session state per device, adding connect, disconnect and authorization
  /// tracking to the raw API.
  /// </summary>
  public interface IGdsApiSynchronizer : IGdsApiConnection
  {
    bool IsConnected { get; }

    /// <summary>
    /// The target device id represented by the uri with selsatia:// scheme
    /// </summary>
    string DeviceId { get; }

    /// <summary>
    /// returns true after an unauthorized response. Is reseted on connect and disconnect
    /// </summary>
    bool IsUnauthorized { get; }

    /// <summary>
    /// True when the session was opened with an authorization header instead of a cookie.
    /// </summary>
    bool ConnectedWithAuthorizationHeader { get;  }

    /// <summary>
    /// connects to gds gir api
    /// IsUnauthorized is reseted
    /// IsUnauthorized is assigned correctly
    /// </summary>
    /// <returns>true if connected, otherwise unauthorized or transport layer failure occured </returns>
    bool Connect(string deviceId);

    /// <summary>
    /// <see cref="Connect"/>, but async
    /// </summary>
    Task<bool> ConnectAsync(string deviceId);

    /// <summary>
    /// Disconnects cost connection with a restricted GDS. After task completion the gds
    /// can not be accessed until <see cref="IGdsApiConnection.GetConfigurationFromDeviceAsync"/> is executed again
    /// </summary>
    Task DisconnectAsync();
  }
}
