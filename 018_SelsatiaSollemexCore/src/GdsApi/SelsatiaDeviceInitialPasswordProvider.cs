/*
 * Turns a device's stored initial credentials into a password. It asks the injected credentials
 * provider about the device id. It succeeds only when the answer is a NetworkCredential with a
 * non-null password, which it converts to a SecureString.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System.Net;
using System.Reflection;
using System.Security;

namespace Selsatia.Sollemex.Core.GdsApi
{
  public class SelsatiaDeviceInitialPasswordProvider(
    ISelsatiaDeviceInitialCredentialsProvider selsatiaDeviceInitialCredentialsProvider) : ISelsatiaDeviceInitialPasswordProvider
  {
    private readonly ISelsatiaDeviceInitialCredentialsProvider selsatiaDeviceInitialCredentialsProvider = selsatiaDeviceInitialCredentialsProvider;
    private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public bool TryGetPassword(string deviceId, out SecureString password)
    {
      // Any other credential type, or a null password, falls through to the failure branch, which
      // sets password to null and returns false.
      if (
        this.selsatiaDeviceInitialCredentialsProvider.TryGetInitialDeviceCredentiala(deviceId, out ICredentials credential)
        && credential is NetworkCredential networkCredential
        && networkCredential.Password is not null)
      {
        password = networkCredential.Password.ToSecureString();
        return true;
      }

      password = null;
      return false;
    }
  }
}
