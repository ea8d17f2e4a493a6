using System.Security;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
  /// <summary>
  /// Lookup of a stored device password; false means none is stored and credentials is null.
  /// </summary>
  public interface ISelsatiaDeviceInitialPasswordProvider
  {
    /// <summary>
    /// Tries to get the password of a device
    /// </summary>
    /// <param name="deviceId">id of the device</param>
    /// <param name="credentials">output value, which is null if no password is stored for given device</param>
    /// <returns>true if password is not null </returns>
    bool TryGetPassword(string deviceId, out SecureString credentials);
  }
}
