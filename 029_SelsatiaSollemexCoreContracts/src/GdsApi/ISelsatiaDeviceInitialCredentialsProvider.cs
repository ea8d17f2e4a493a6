using System.Net;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
  /// <summary>
  /// Lookup of stored first-use credentials per device, used before a user has set a password.
  /// </summary>
  public interface ISelsatiaDeviceInitialCredentialsProvider
  {
    /// <summary>
    /// Tries to get the initial credentials of a device
    /// </summary>
    /// <param name="deviceId">id of the device</param>
    /// <param name="credentials">output value, which is null if no credentials are stored for given device</param>
    /// <returns>true if credentials are not null </returns>
    bool TryGetInitialDeviceCredentiala(string deviceId, out ICredentials credentials);
  }
}
