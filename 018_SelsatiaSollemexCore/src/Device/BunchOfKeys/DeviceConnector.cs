/*
 * Starts one connection attempt, without retry, on a device's pooled connection, but only when
 * that connection is unauthorized and the injected guard shows no attempt already under way for
 * the id. The password comes either from the device's credentials content, for password-only
 * credentials, or from the initial password provider, and is written to the password service
 * before connecting. The attempt runs inside a fresh guard from the factory, so other callers see
 * the id as busy until the connect has finished. When nothing starts, a completed task is
 * returned.
 */
using System;
using System.Security;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Core.Security;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Device.BunchOfKeys
{
  internal class DeviceConnector : IDeviceConnector
  {
    private readonly IDevicePasswordService passwordService;
    private readonly ISelsatiaDeviceInitialPasswordProvider credentialService;
    private readonly Lazy<IStatefulConnectionPool> pool;
    private readonly IConnectionGuard connectionGuard;
    private readonly Func<string, IConnectionGuard> createConnectionGuard;
    private readonly IDeviceCredentialsService deviceCredentialsService;

    public DeviceConnector(
      IDevicePasswordService passwordService,
      ISelsatiaDeviceInitialPasswordProvider credentialService,
      Lazy<IStatefulConnectionPool> pool,
      IConnectionGuard connectionGuard,
      Func<string, IConnectionGuard> createConnectionGuard,
      IDeviceCredentialsService deviceCredentialsService)
    {
      this.passwordService = passwordService;
      this.credentialService = credentialService;
      this.pool = pool;
      this.connectionGuard = connectionGuard;
      this.createConnectionGuard = createConnectionGuard;
      this.deviceCredentialsService = deviceCredentialsService;
    }

    /// <inheritdoc />
    public Task ConnectAsync(string deviceId) => ConnectAsync(pool.Value.GetConnection(deviceId));

    /// <inheritdoc />
    public Task ConnectAsync(string deviceId, IPhysicalDeviceModel device)
    {
      var connectionTask = Task.CompletedTask;
      var connection = pool.Value.GetConnection(deviceId);
      if (connection.IsUnauthorized && !ConnectionAttemptIsInProgress(deviceId))
      {
        // Credentials of any other kind start nothing, and the completed task is returned.
        if (deviceCredentialsService.CreateCredentials(device) is IDeviceCredentialsPasswordOnly credentials)
        {
          var success = credentials.Password.ToSecureString();
            
          SetPasswordForConnectionAttempt(deviceId, success);
          connectionTask = ConnectWithoutRetry(connection, deviceId);
        }
      }

      return connectionTask;
    }

    /// <inheritdoc />
    public Task ConnectAsync(IStatefulDeviceConnection connection)
    {
      Task connectionAttempt = Task.CompletedTask;

      var deviceId = connection.DeviceId;
      if (connection.IsUnauthorized 
          && !ConnectionAttemptIsInProgress(deviceId)
          && credentialService.TryGetPassword(deviceId, out var devicePassword))
      {
        SetPasswordForConnectionAttempt(deviceId, devicePassword);
        connectionAttempt = ConnectWithoutRetry(connection, deviceId);
      }

      return connectionAttempt;
    }

    private async Task ConnectWithoutRetry(IStatefulDeviceConnection connection, string deviceId)
    {
      // A null factory makes this using a no-op; otherwise the guard is disposed when the connect
      // finishes or throws, which frees the id.
      using (createConnectionGuard?.Invoke(deviceId))
      {
        // the timeout retry is called later, because the failing device must not be considered
        await connection.ConnectAsync(false).TryConfigureAwait(false);
      }
    }

    /// <summary>
    /// Chooses add for an id the service doesn't hold yet and update otherwise.
    /// </summary>
    private void SetPasswordForConnectionAttempt(string deviceId, SecureString password)
    {
      if (!passwordService.Contains(deviceId))
      {
        passwordService.AddNewPassword(deviceId, password);
      }
      else
      {
        passwordService.UpdatePassword(deviceId, password);
      }
    }

    private bool ConnectionAttemptIsInProgress(string deviceId)
    {
      // Without an injected guard, no attempt is ever seen as in progress.
      return connectionGuard?.ConnectionAttemptInProgress(deviceId) ?? false;
    }
  }
}
